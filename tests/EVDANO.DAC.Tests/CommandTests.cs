/*
 * Checks DbCommandEx, which rewrites parameter marks in SQL for the chosen driver and dialect. One
 * part runs against the live databases given by Db.Both. The other checks rewriting offline for
 * the ODBC, Oracle and SQL Server drivers. The live part binds positional and named parameters and
 * reads results as a table, a scalar and a multi-table DataSet.
 */
using System;
using System.Data;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class CommandTests
    {
        [Theory]
        [MemberData(nameof(Db.Both), MemberType = typeof(Db))]
        public void PositionalAndNamedParametersRunOnTheDriver(string kind)
        {
            // Db.Open also makes this database the default, so CreateCurrentConnection connects to
            // it.
            Db db = Db.Open(kind, "cmd_t");
            db.Execute("insert into cmd_t values (1, 'x')");
            db.Execute("insert into cmd_t values (2, 'y')");
            using (var conn = DACHelper.CreateCurrentConnection())
            {
                // Two positional marks, bound in the order the values are added.
                var cmd = new DbCommandEx(db.Driver, db.Dialect, "select name from cmd_t where id = ? and name = ?");
                cmd.Connection = conn;
                cmd.AddParameterValue(2, DbType.Int32);
                cmd.AddParameterValue("y", DbType.String);
                // GetTable succeeds before the connection is opened; it is then opened for
                // ExecuteScalar.
                Assert.Equal("y", cmd.GetTable().Rows[0]["name"]);
                conn.Open();
                Assert.Equal("y", cmd.ExecuteScalar());

                // Each of @, : and ? before a name becomes @n, while the ? inside the quoted
                // literal is kept. The second statement counts rows not named '?', which is both
                // rows.
                foreach (string mark in new[] { "@", ":", "?" })
                {
                    cmd = new DbCommandEx(db.Driver, db.Dialect, "select id from cmd_t where name = " + mark + "n; select count(*) from cmd_t where name <> '?'");
                    cmd.Connection = conn;
                    Assert.Equal("select id from cmd_t where name = @n; select count(*) from cmd_t where name <> '?'", cmd.CommandText);
                    cmd.AddParameterValue("n", "x", DbType.String);
                    DataSet ds = cmd.GetDataSet();
                    Assert.Equal(2, ds.Tables.Count);
                    Assert.Equal(1L, Convert.ToInt64(ds.Tables[0].Rows[0][0]));
                    Assert.Equal(2L, Convert.ToInt64(ds.Tables[1].Rows[0][0]));
                }
            }
        }

        [Fact]
        public void SqlIsRewrittenForPositionalAndOracleDrivers()
        {
            var odbc = new DbCommandEx(EnumDbDriver.ODBC, EnumDialect.SqlServer, "select * from t where a = @a and b = ?");
            // ODBC is positional, so named marks become bare ?.
            Assert.Equal("select * from t where a = ? and b = ?", odbc.CommandText);
            var oracle = new DbCommandEx(EnumDbDriver.OracleDataClient, EnumDialect.Oracle, "select * from t where a = @a and b = ?");
            // Oracle uses :name for named marks and numbers each bare ? as p1, p2 and so on; its
            // parameter names have no prefix, unlike SQL Server's @p1.
            Assert.Equal("select * from t where a = :a and b = :p1", oracle.CommandText);
            Assert.Equal("p1", oracle.AddParameterValue("x", DbType.String).ParameterName);
            var sql = new DbCommandEx(EnumDbDriver.SqlServerDataClient, EnumDialect.SqlServer, "select ?");
            Assert.Equal("@p1", sql.AddParameterValue(1, DbType.Int32).ParameterName);
            // NotTractSql turns rewriting off, so text set afterwards is kept as given.
            sql.NotTractSql = true;
            sql.CommandText = "select :keep";
            Assert.Equal("select :keep", sql.CommandText);
        }
    }
}
