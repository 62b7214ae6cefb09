// Stand-in for the legacy MongoDB driver's collection and cursor (see MongoServer.cs).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
    public class MongoCollection<T>
    {
        private readonly string file;
        private readonly List<BsonDocument> docs;

        internal MongoCollection(string file)
        {
            this.file = file;
            docs = DataFiles.Load(file);
        }

        /// <summary>
        /// An empty id gets a new one and the document is inserted; else the document with that
        /// _id is replaced, or inserted when there is none.
        /// </summary>
        public void Save<TNominalType>(TNominalType document)
        {
            var idMap = BsonClassMap.LookupClassMap(typeof(T)).IdMemberMap;
            if (idMap.IdGenerator != null && idMap.IdGenerator.IsEmpty(idMap.Getter(document)))
                idMap.Setter(document, idMap.IdGenerator.GenerateId(this, document));
            var doc = document.ToBsonDocument(typeof(T));
            lock (docs)
            {
                int i = docs.FindIndex(d => d["_id"].Equals(doc["_id"]));
                if (i < 0) docs.Add(doc);
                else docs[i] = doc;
                // Each save rewrites the whole collection file from the list in memory; the real
                // driver sends only this one document to the server, as an insert or as a replace
                // by _id.
                DataFiles.Write(file, docs);
            }
        }

        public void Remove(IMongoQuery query)
        {
            lock (docs)
            {
                docs.RemoveAll(query.Matches);
                DataFiles.Write(file, docs);
            }
        }

        public MongoCursor<T> Find(IMongoQuery query)
        {
            return new MongoCursor<T>(docs, query);
        }

        public MongoCursor<T> FindAll()
        {
            return new MongoCursor<T>(docs, null);
        }

        public T FindOne(IMongoQuery query)
        {
            return Find(query).SetLimit(1).FirstOrDefault();
        }
    }

    /// <summary>
    /// The query runs when the cursor is enumerated: match, sort, skip, then limit (0: none).
    /// </summary>
    public class MongoCursor<T> : IEnumerable<T>
    {
        private readonly List<BsonDocument> docs;
        private readonly IMongoQuery query;
        private IMongoSortBy sortBy;
        private int skip;
        private int limit;

        internal MongoCursor(List<BsonDocument> docs, IMongoQuery query)
        {
            this.docs = docs;
            this.query = query;
        }

        public MongoCursor<T> SetSortOrder(IMongoSortBy sortBy)
        {
            this.sortBy = sortBy;
            return this;
        }

        public MongoCursor<T> SetSkip(int skip)
        {
            this.skip = skip;
            return this;
        }

        public MongoCursor<T> SetLimit(int limit)
        {
            this.limit = limit;
            return this;
        }

        public IEnumerator<T> GetEnumerator()
        {
            IEnumerable<BsonDocument> result;
            lock (docs) result = docs.Where(d => query == null || query.Matches(d)).ToList();
            if (sortBy != null) result = result.OrderBy(d => d, sortBy);
            result = result.Skip(skip);
            if (limit > 0) result = result.Take(limit);
            return result.Select(d => BsonSerializer.Deserialize<T>(d)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
