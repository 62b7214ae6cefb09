// Stand-in for the legacy MongoDB C# driver API that Jalvotia calls (no MongoDB server nor that
// driver can be had here). It keeps the data as a server would, per address, database and
// collection: one file a collection under the data folder mongo-data beside the program,
// rewritten on every change. Documents are serialized by the real MongoDB.Bson.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
    public enum ConnectionMode { Automatic, Direct }

    public class MongoServerSettings
    {
        public ConnectionMode ConnectionMode { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public MongoServerAddress Server { get; set; }
    }

    public class MongoServerAddress
    {
        public MongoServerAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; private set; }
        public int Port { get; private set; }
    }

    public class MongoServer
    {
        public MongoServerAddress Address { get; private set; }

        internal string DataFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mongo-data", Address.Host + "_" + Address.Port);

        /// <summary>
        /// Takes host and port from "mongodb://[user:pwd@]host[:port]/db?options".
        /// </summary>
        public static MongoServer Create(string connectionString)
        {
            var uri = new Uri(connectionString);
            return new MongoServer { Address = new MongoServerAddress(uri.Host, uri.Port < 0 ? 27017 : uri.Port) };
        }

        public void Connect()
        {
            Directory.CreateDirectory(DataFolder);
        }
    }

    public class MongoDatabaseSettings
    {
        public MongoDatabaseSettings(MongoServer server, string databaseName)
        {
            DatabaseName = databaseName;
        }

        public string DatabaseName { get; private set; }
    }

    public class MongoDatabase
    {
        private readonly string folder;

        public MongoDatabase(MongoServer server, MongoDatabaseSettings settings)
        {
            folder = Path.Combine(server.DataFolder, settings.DatabaseName);
        }

        public MongoCollection<T> GetCollection<T>(string collectionName)
        {
            return new MongoCollection<T>(Path.Combine(folder, collectionName + ".bson"));
        }
    }

    /// <summary>
    /// The documents of every collection file, read once and shared, so that two MongoServer
    /// objects for one address see the same data.
    /// </summary>
    internal static class DataFiles
    {
        private static readonly Dictionary<string, List<BsonDocument>> files = new Dictionary<string, List<BsonDocument>>();

        public static List<BsonDocument> Load(string file)
        {
            lock (files)
            {
                List<BsonDocument> docs;
                if (!files.TryGetValue(file, out docs))
                {
                    docs = File.Exists(file)
                        ? BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(file))["docs"].AsBsonArray.Select(v => v.AsBsonDocument).ToList()
                        : new List<BsonDocument>();
                    files[file] = docs;
                }
                return docs;
            }
        }

        public static void Write(string file, List<BsonDocument> docs)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new BsonDocument("docs", new BsonArray(docs)).ToBson());
        }
    }
}
