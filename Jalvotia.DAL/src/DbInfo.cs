/*
 * Describes a database connection and, for MongoDB only, builds its connection string; every other
 * type yields an empty string.
 */
using System;

namespace Jalvotia.DAL
{
    public class DbInfo
    {
        public DbInfo()
        {
            // The timeout defaults to 5000 unless the caller overrides it.
            this.TimeoutMS = 5000;
        }

        public string Source { get; set; }
        public Int32 Port { get; set; }
        public string DbName { get; set; }
        public string Uid { get; set; }
        public string Pwd { get; set; }
        public Int32 TimeoutMS { get; set; }
        public DbType DbType { get; set; }

        public string ConnectionString
        {
            get
            {
                var connStr = "";
                if (this.DbType == DbType.MongoDB)
                {
                    var userStr = "";
                    // Credentials are prefixed only when Uid is non-empty: Uid a with Pwd b gives
                    // a:b@ before the host.
                    if (!string.IsNullOrEmpty(Uid)) userStr = string.Format("{0}:{1}@", Uid, Pwd);
                    connStr = string.Format("mongodb://{0}{1}:{2}/{3}?connectTimeoutMS={4};connect=direct;slaveok=true;safe=true"
                        , userStr, Source, Port, DbName, TimeoutMS);
                }
                return connStr;
            }
        }
    }

    public enum DbType
    {
        MongoDB,
        MySQL,
        SQLite,
        SqlServer
    }
}
