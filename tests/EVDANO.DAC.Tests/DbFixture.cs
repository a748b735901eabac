using System;
using System.Collections.Generic;
using System.IO;
using EVDANO.DAC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVDANO.DAC.Tests
{
    /// <summary>
    /// A connection the tests run on: a new SQLite file, or the MariaDB that test.sh starts.
    /// </summary>
    public class Db
    {
        public string Conn;
        public EnumDbDriver Driver;
        public EnumDialect Dialect;

        public static Db SQLite()
        {
            string file = Path.Combine(Path.GetTempPath(), "evdano_" + Guid.NewGuid().ToString("N") + ".db");
            return new Db { Conn = "Data Source=" + file, Driver = EnumDbDriver.SQLiteDataClient, Dialect = EnumDialect.SQLite };
        }

        public static Db MySql()
        {
            return new Db { Conn = Environment.GetEnvironmentVariable("EVDANO_MYSQL"), Driver = EnumDbDriver.MySqlDataClient, Dialect = EnumDialect.MySql };
        }

        public static IEnumerable<object[]> Both()
        {
            yield return new object[] { "sqlite" };
            yield return new object[] { "mysql" };
        }

        /// <summary>
        /// The named database, made the default connection, with a new empty table of that name.
        /// </summary>
        public static Db Open(string kind, string table = null, string columns = "id int primary key, name varchar(50)")
        {
            Db db = kind == "sqlite" ? SQLite() : MySql();
            DACHelper.SetDefaultConnection(db.Conn, db.Driver, db.Dialect);
            if (table != null)
            {
                db.Execute("drop table if exists " + table);
                db.Execute("create table " + table + " (" + columns + ")");
            }
            return db;
        }

        /// <summary>
        /// A new SYS_SEQUENCE table from the script that ships with the library.
        /// </summary>
        public Db WithSequenceTable()
        {
            Execute("drop table if exists SYS_SEQUENCE");
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", "SYS_SEQUENCE.sql")));
            return this;
        }

        public object Execute(string sql)
        {
            using (var conn = DACHelper.CreateConnection(Conn, Driver))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        public long Count(string table)
        {
            return Convert.ToInt64(Execute("select count(*) from " + table));
        }
    }
}
