// Stand-in for the legacy MongoDB driver's query and sort builders (see MongoServer.cs): a
// query is a test on one stored document, with the server's rules for the operators used.
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver.Linq;

namespace MongoDB.Driver
{
    public interface IMongoQuery
    {
        bool Matches(BsonDocument document);
    }

    public interface IMongoSortBy : IComparer<BsonDocument> { }
}

namespace MongoDB.Driver.Linq
{
    public class QueryMatcher : IMongoQuery
    {
        private readonly Func<BsonDocument, bool> test;

        public QueryMatcher(Func<BsonDocument, bool> test)
        {
            this.test = test;
        }

        public bool Matches(BsonDocument document)
        {
            return test(document);
        }

        /// <summary>
        /// The value of a name, dotted names such as "WI.Link" reaching into sub-documents; null
        /// when the document has none.
        /// </summary>
        public static BsonValue GetValue(BsonDocument document, string name)
        {
            BsonValue value = document;
            foreach (var part in name.Split('.'))
            {
                if (!value.IsBsonDocument || !value.AsBsonDocument.TryGetValue(part, out value)) return null;
            }
            return value;
        }

        /// <summary>
        /// Compares the named value with the given one; as on the server, values of different
        /// types never match, except two numbers.
        /// </summary>
        public static QueryMatcher Compare(string name, BsonValue value, Func<int, bool> accept)
        {
            return new QueryMatcher(d =>
            {
                var v = GetValue(d, name);
                return v != null && (v.BsonType == value.BsonType || v.IsNumeric && value.IsNumeric) && accept(v.CompareTo(value));
            });
        }
    }
}

namespace MongoDB.Driver.Builders
{
    public static class Query
    {
        public static IMongoQuery And(params IMongoQuery[] queries)
        {
            return new QueryMatcher(d => queries.All(q => q.Matches(d)));
        }

        public static IMongoQuery Or(params IMongoQuery[] queries)
        {
            return new QueryMatcher(d => queries.Any(q => q.Matches(d)));
        }

        public static IMongoQuery EQ(string name, BsonValue value)
        {
            return QueryMatcher.Compare(name, value, c => c == 0);
        }

        public static IMongoQuery GTE(string name, BsonValue value)
        {
            return QueryMatcher.Compare(name, value, c => c >= 0);
        }

        public static IMongoQuery LTE(string name, BsonValue value)
        {
            return QueryMatcher.Compare(name, value, c => c <= 0);
        }

        /// <summary>
        /// The pattern may match anywhere in the string, as on the server.
        /// </summary>
        public static IMongoQuery Matches(string name, BsonRegularExpression regex)
        {
            var re = regex.ToRegex();
            return new QueryMatcher(d =>
            {
                var v = QueryMatcher.GetValue(d, name);
                return v != null && v.IsString && re.IsMatch(v.AsString);
            });
        }
    }

    public static class SortBy
    {
        public static IMongoSortBy Descending(params string[] keys)
        {
            return new SortByBuilder(keys, -1);
        }
    }

    /// <summary>
    /// Orders by each key in turn; a missing value sorts as null, below every other value.
    /// </summary>
    public class SortByBuilder : IMongoSortBy
    {
        private readonly string[] keys;
        private readonly int direction;

        public SortByBuilder(string[] keys, int direction)
        {
            this.keys = keys;
            this.direction = direction;
        }

        public int Compare(BsonDocument x, BsonDocument y)
        {
            foreach (var key in keys)
            {
                int c = (QueryMatcher.GetValue(x, key) ?? BsonNull.Value).CompareTo(QueryMatcher.GetValue(y, key) ?? BsonNull.Value);
                if (c != 0) return c * direction;
            }
            return 0;
        }
    }
}
