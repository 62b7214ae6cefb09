/*
 * Wraps the MongoDB driver's collection API for entity types, with each type mapped to a
 * collection on DbHelper.db that is named from the type. Single-entity Save and Remove wrap the
 * entity in a list and call the batch overloads, so each batch resolves the collection only once.
 * Every FindAll overload funnels into one private builder that chooses Find or FindAll and applies
 * an optional sort. The paged variant then adds skip and limit. The results are cursors, so the
 * server is queried only when they are enumerated.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using Jalvotia.DAL;
using Jalvotia.House.Models;

namespace Jalvotia.House.Helper
{
    public static class MongoHelper
    {
        public static void Mapping<T>() where T : class, IMongoEntity
        {
            // All of the work is done by DbHelper.MappingMongo.
            DbHelper.MappingMongo<T>();
        }

        public static MongoCollection<T> GetCollection<T>() where T : class, IMongoEntity
        {
            // The collection is named after the type's short name, e.g.
            // Jalvotia.House.Models.HouseInfo becomes HouseInfo. Nested types keep their
            // outer-class prefix because only the last dot is cut.
            string colName = typeof(T).ToString();
            int dotPos = colName.LastIndexOf('.');
            // A type name without a dot keeps its full name.
            if (dotPos > 0) colName = colName.Substring(dotPos + 1);
            return GetCollection<T>(colName);
        }
        public static MongoCollection<T> GetCollection<T>(string name)
        {
            // The name is passed through unchanged, and this overload has no IMongoEntity
            // constraint.
            return DbHelper.db.GetCollection<T>(name);
        }

        public static void Save<T>(IMongoEntity entity) where T : class, IMongoEntity
        {
            // A null entity is ignored.
            if (entity == null) return;
            List<IMongoEntity> list = new List<IMongoEntity>();
            list.Add(entity);
            Save<T>(list);
        }
        public static void Save<T>(IEnumerable<IMongoEntity> listEntity) where T : class, IMongoEntity
        {
            if (listEntity != null)
            {
                // The collection comes from T rather than from each item's runtime type, so every
                // item goes to T's collection.
                MongoCollection<T> c = GetCollection<T>();
                foreach (IMongoEntity item in listEntity)
                {
                    // The driver's Save inserts the document, or replaces the one with the same
                    // _id.
                    c.Save(item);
                }
            }
        }

        public static void Remove<T>(IMongoEntity entity) where T : class, IMongoEntity
        {
            // A null entity is ignored.
            if (entity == null) return;
            List<IMongoEntity> list = new List<IMongoEntity>();
            list.Add(entity);
            Remove<T>(list);
        }
        public static void Remove<T>(IEnumerable<IMongoEntity> listEntity) where T : class, IMongoEntity
        {
            if (listEntity != null)
            {
                // All removals target T's collection, one delete call per item.
                MongoCollection<T> c = GetCollection<T>();
                foreach (IMongoEntity item in listEntity)
                {
                    // The id is stored as the element _id.
                    c.Remove(Query.EQ("_id", item.ID));
                }
            }
        }

        public static IEnumerable<T> FindAll<T>() where T : class, IMongoEntity
        {
            // With no query and no sort, the whole collection comes back in the server's natural
            // order.
            return FindAll<T>(null, null);
        }
        public static IEnumerable<T> FindAll<T>(IMongoSortBy sortBy) where T : class, IMongoEntity
        {
            return FindAll<T>(null, sortBy);
        }
        public static IEnumerable<T> FindAll<T>(IMongoQuery query, IMongoSortBy sortBy) where T : class, IMongoEntity
        {
            return findAll<T>(query, sortBy);
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="query"></param>
        /// <param name="sortBy"></param>
        /// <param name="skip"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static IEnumerable<T> FindAll<T>(IMongoQuery query, IMongoSortBy sortBy, int skip, int limit) where T : class, IMongoEntity
        {
            MongoCursor<T> list = findAll<T>(query, sortBy);
            // The skip and limit are set on the cursor before it is enumerated. For example, page
            // 3 with 20 items per page means skip 40 and limit 20.
            return list.SetSkip(skip).SetLimit(limit);
        }
        static MongoCursor<T> findAll<T>(IMongoQuery query, IMongoSortBy sortBy) where T : class,IMongoEntity
        {
            MongoCursor<T> list = null;
            // A null query reads the whole collection.
            if (query == null) list = GetCollection<T>().FindAll();
            else list = GetCollection<T>().Find(query);
            // Without sortBy, the order is left to the server.
            if (sortBy != null) list = list.SetSortOrder(sortBy);
            // The cursor is returned unopened, so callers can still add skip, limit or further
            // cursor options.
            return list;
        }
    }
}
