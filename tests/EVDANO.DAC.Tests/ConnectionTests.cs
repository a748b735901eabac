/*
 * Checks DACHelper and the connection string builders. It covers the string each builder writes
 * for its driver and dialect, setting, testing and opening the default connection, and the mapping
 * between drivers and dialects. It also covers parameter names found in SQL, defaults read from an
 * app config, and a transaction opened from an encrypted connection string. Several tests change
 * DACHelper's static default connection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EVDANO.Common.Crypto;
using EVDANO.DAC.ConnectionStringBuilder;
using Xunit;

namespace EVDANO.DAC.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Fills the four common fields with fixed values. The factory throws NotSupportedException
        /// when the driver doesn't serve the dialect.
        /// </summary>
        private static string Build(EnumDbDriver driver, EnumDialect dialect)
        {
            var b = ConnectionBuilderFactory.CreateBuilder(driver, dialect);
            b.ServiceAddress = "host"; b.DbName = "db"; b.LoginName = "u"; b.LoginPass = "p";
            return b.ToString();
        }

        [Fact]
        public void BuildersFormatTheirDialectsAndRefuseOthers()
        {
            Assert.Equal("Data Source=host;Initial Catalog=db;User ID=u;Password=p", Build(EnumDbDriver.SqlServerDataClient, EnumDialect.SqlServer));
            Assert.Equal("server = host; user id = u; password = p; database = db", Build(EnumDbDriver.MySqlDataClient, EnumDialect.MySql));
            // SQLite uses only the address, and ODBC uses the database name as the DSN.
            Assert.Equal("Data Source = host", Build(EnumDbDriver.SQLiteDataClient, EnumDialect.SQLite));
            Assert.Equal("DSN=db;UID=u;Pwd=p", Build(EnumDbDriver.ODBC, EnumDialect.DB2));
            Assert.StartsWith("Provider=SQLOLEDB;Data Source=host", Build(EnumDbDriver.Oledb, EnumDialect.SqlServer));
            // OracleDataClient puts the database name in Data Source, while OracleDataAccess
            // writes a descriptor with HOST and SERVICE_NAME.
            Assert.Equal("Data Source=db;User ID=u;Password=p;Unicode=True", Build(EnumDbDriver.OracleDataClient, EnumDialect.Oracle));
            Assert.Contains("(HOST=host)", Build(EnumDbDriver.OracleDataAccess, EnumDialect.Oracle));
            Assert.Contains("SERVICE_NAME=db", Build(EnumDbDriver.OracleDataAccess, EnumDialect.Oracle));
            // Pairs in which the driver does not serve the dialect.
            foreach (var pair in new[] { Tuple.Create(EnumDbDriver.OracleDataClient, EnumDialect.SqlServer),
                Tuple.Create(EnumDbDriver.MySqlDataClient, EnumDialect.SQLite), Tuple.Create(EnumDbDriver.SqlServerDataClient, EnumDialect.MySql) })
            {
                Assert.Throws<NotSupportedException>(() => Build(pair.Item1, pair.Item2));
            }
        }

        [Fact]
        public void DefaultConnectionIsSetTestedAndOpened()
        {
            Db db = Db.Open("sqlite");
            Assert.Equal(db.Conn, DACHelper.ConnectionString);
            Assert.Equal(EnumDbDriver.SQLiteDataClient, DACHelper.Driver);
            Assert.Equal(EnumDialect.SQLite, DACHelper.DialectType);
            // A refused pair throws and leaves the earlier default in place, as the next line
            // checks.
            Assert.Throws<NotSupportedException>(() => DACHelper.SetDefaultConnection("x", EnumDbDriver.Oledb, EnumDialect.Access));
            Assert.Equal(db.Conn + "|SQLite", DACHelper.ConnectionString + "|" + DACHelper.DialectType);
            string message;
            // A successful connection test reports an empty message.
            Assert.True(DACHelper.TestCurrentConnection(out message));
            Assert.Equal("", message);
            using (var conn = DACHelper.CreateCurrentConnection())
            {
                Assert.Equal("SQLiteConnection", conn.GetType().Name);
            }
            // CreateConnection picks the connection class from the driver alone.
            Assert.Equal("MySqlConnection", DACHelper.CreateConnection(Db.MySql().Conn, EnumDbDriver.MySqlDataClient).GetType().Name);

            // A default pointing at port 1 on the local host makes TestCurrentConnection return
            // false with a message instead of throwing.
            DACHelper.SetDefaultConnection("server=127.0.0.1;port=1;user id=x;password=y", EnumDbDriver.MySqlDataClient, EnumDialect.MySql);
            Assert.False(DACHelper.TestCurrentConnection(out message));
            Assert.NotEmpty(message);
        }

        [Fact]
        public void SupportedDriversMirrorSupportedDatabases()
        {
            // OracleDataAccess serves only Oracle. For each dialect, GetSupportedDriver must
            // return exactly the drivers whose GetSupportedDatabase lists it, in any order.
            Assert.Equal(new[] { EnumDialect.Oracle }, DACHelper.GetSupportedDatabase(EnumDbDriver.OracleDataAccess));
            foreach (EnumDialect dialect in Enum.GetValues(typeof(EnumDialect)))
            {
                var expected = Enum.GetValues(typeof(EnumDbDriver)).Cast<EnumDbDriver>()
                    .Where(d => DACHelper.GetSupportedDatabase(d).Contains(dialect)).OrderBy(d => d);
                Assert.Equal(expected, DACHelper.GetSupportedDriver(dialect).OrderBy(d => d));
            }
            // Names match without regard to case and with version suffixes; an unknown name throws
            // NotImplementedException.
            Assert.Equal(EnumDialect.SqlServer, DialectHelper.GetDialectByName("MSSQL2005"));
            Assert.Equal(EnumDialect.MySql, DialectHelper.GetDialectByName("mysql"));
            Assert.Equal(EnumDialect.Oracle, DialectHelper.GetDialectByName("oracle11"));
            Assert.Throws<NotImplementedException>(() => DialectHelper.GetDialectByName("postgres"));
        }

        [Fact]
        public void SqlParametersAreListedInOrderOutsideLiteralsAndVariables()
        {
            // @@identity is a server variable, and ':no' and '@x' are literals, so none count.
            // Named marks give a, b and c in order, and each bare ? is numbered p1, then p2.
            Assert.Equal(new[] { "a", "b", "c", "p1", "p2" },
                DACHelper.GetSqlParameter("select @@identity, ':no' from t where a=@a and b=:b and c=?c and d=? and e = ? and f='@x'"));
        }

        /// <summary>
        /// DACHelper's defaults live in static state that other tests change. A new AppDomain with
        /// its own config file shows the values it starts from.
        /// </summary>
        public static string ReadConfigInNewDomain()
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings><add key=\"ConnectionString\" value=\"Data Source=x.db\"/>"
                + "<add key=\"DbDriver\" value=\"SQLiteDataClient\"/><add key=\"DbDialect\" value=\"sqlite\"/></appSettings></configuration>");
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            AppDomain domain = AppDomain.CreateDomain("config", null, setup);
            try
            {
                // The callback runs inside the new domain and passes its result back through the
                // domain's data slot.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("read",
                    DACHelper.ConnectionString + "|" + DACHelper.Driver + "|" + DACHelper.DialectType));
                return (string)domain.GetData("read");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void FirstValuesComeFromTheAppConfig()
        {
            // The config gives the dialect in lowercase, and it still maps to SQLite.
            Assert.Equal("Data Source=x.db|SQLiteDataClient|SQLite", ReadConfigInNewDomain());
        }

        [Fact]
        public void EncryptedConnectionStringIsDecryptedForATransaction()
        {
            // The MySQL string is DES-encrypted with DESHelper's key and IV and Base64-encoded,
            // the form BeginTransaction decrypts before connecting.
            byte[] plain = Encoding.UTF8.GetBytes(Db.MySql().Conn);
            string encrypted;
            using (var des = new DESCryptoServiceProvider())
            {
                encrypted = Convert.ToBase64String(des.CreateEncryptor(DESHelper.Key, DESHelper.IV).TransformFinalBlock(plain, 0, plain.Length));
            }
            using (DbTransactionEx tran = DACHelper.BeginTransaction(encrypted, EnumDbDriver.MySqlDataClient, EnumDialect.MySql))
            {
                // The returned transaction holds an already open connection.
                Assert.Equal(ConnectionState.Open, tran.Connection.State);
            }
        }
    }
}
