/*
 * Keeps one process-wide MongoDB database handle in the static db property. Connect stores the
 * DbInfo and, only when its type is MongoDB, opens a server and exposes the named database through
 * db; for any other type, db keeps its previous value. MappingMongo registers auto-mapped BSON
 * class maps for entity types.
 */
using System;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;

namespace Jalvotia.DAL
{
    public static class DbHelper
    {
        static DbInfo info;
        public static MongoDatabase db { get; private set; }

        public static void Connect(DbInfo info)
        {
            DbHelper.info = info;

            //数据源类型
            if (info.DbType == DbType.MongoDB)
            {
                MongoServerSettings settings = new MongoServerSettings();
                settings.ConnectionMode = ConnectionMode.Direct;
                settings.ConnectTimeout = TimeSpan.FromSeconds(info.TimeoutMS);
                settings.Server = new MongoServerAddress(info.Source, info.Port);
                // The server comes from DbInfo.ConnectionString, which already carries host, port,
                // credentials, database name and timeout.
                var server = MongoServer.Create(info.ConnectionString);
                server.Connect();
                var dbSetting = new MongoDatabaseSettings(server, info.DbName);
                db = new MongoDatabase(server, dbSetting);
            }
        }

        public static void MappingMongo<T>() where T : class
        {
            BsonClassMap.RegisterClassMap<T>(cm =>
            {
                cm.AutoMap();
            });
        }
    }
}
