/*
 * Checks schema reading on SQLite and MariaDB. The reader works from the default connection that
 * Db.Open sets, and table lookups ignore name case. The schema can be saved to a file and loaded
 * back after the live table is gone. A dialect with no schema reader is refused.
 */
using System;
using System.IO;
using System.Linq;
using EVDANO.DAC.DbSchema;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class SchemaTests
    {
        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void SchemaIsReadSavedLoadedAndCleared(string kind)
        {
            Db db = Db.Open(kind, "schema_a", "ID int not null primary key, CODE varchar(20) not null, NOTE varchar(200)");
            db.Execute("drop table if exists schema_b");
            db.Execute("create table schema_b (K int primary key)");

            DbSchemaInfo info = DbSchemaInfo.GetSchemaInfo();
            // Asking with the same connection details as the default returns the cached instance
            // instead of a new one.
            Assert.Same(info, DbSchemaInfo.GetSchemaInfo(db.Conn, db.Driver, db.Dialect));
            Assert.NotNull(info.GetUserTables().GetTable("SCHEMA_B"));
            Assert.Equal("schema_a", info.GetUserTable("Schema_A").Name);
            DbSchemaColumnCollection cols = info.GetUserTableColumns("schema_a");
            // Columns come back in table order, each with its key flag, nullability, data type and
            // length.
            Assert.Equal(new[] { "ID", "CODE", "NOTE" }, cols.Select(c => c.Name));
            Assert.Equal(new[] { true, false, false }, cols.Select(c => c.IsPrimaryKey));
            Assert.Equal(new[] { false, false, true }, cols.Select(c => c.IsNullable));
            Assert.Equal("varchar", cols[1].DataType);
            Assert.Equal(20L, cols[1].Length);

            string file = Path.GetTempFileName();
            info.Save(file);
            // The table is dropped before Load, which shows that the loaded schema comes from the
            // file and not from the database.
            db.Execute("drop table schema_a");
            DbSchemaInfo loaded = DbSchemaInfo.Load(file);
            Assert.Equal(db.Dialect, loaded.Dialect);
            Assert.Equal(info.GetUserTables().Count, loaded.GetUserTables().Count);
            Assert.Equal(new[] { "ID", "CODE", "NOTE" }, loaded.GetUserTableColumns("schema_a").Select(c => c.Name));

            Assert.NotNull(info.GetUserTable("schema_a"));
            // After Clear, lookups return null and an empty column collection rather than
            // throwing.
            info.Clear();
            Assert.Null(info.GetUserTable("schema_a"));
            Assert.Empty(info.GetUserTableColumns("schema_a"));
        }

        [Fact]
        public void DialectWithoutSchemaReaderIsRefused()
        {
            Assert.Throws<NotSupportedException>(() => DbSchemaInfo.GetSchemaInfo("Data Source=x.mdb", EnumDbDriver.Oledb, EnumDialect.Access));
        }
    }
}
