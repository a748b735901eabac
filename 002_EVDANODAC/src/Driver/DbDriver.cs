/*
 * Puts each ADO.NET provider behind one class that builds its connection, command and data adapter
 * objects and states how a parameter is named. Callers pick a concrete driver, for example through
 * DbDriverHelper, and then work only with the DbConnection, DbCommand and DbDataAdapter base
 * types. The two naming methods differ for some providers. Code that builds a parameterised
 * statement must use FormatNameForSql in the SQL text and FormatNameForParameter on the parameter
 * object.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SQLite;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;

namespace EVDANO.DAC.Driver
{
    /// <summary>
    /// 数据库驱动基类：创建驱动的连接、命令和适配器，并给出参数名的写法
    /// </summary>
    public abstract class DbDriver
    {
        /// <summary>
        /// Returns a new connection built from the string; it is not opened here, and opening and
        /// disposing it is the caller's job.
        /// </summary>
        public abstract DbConnection CreateConnection(string connectionString);

        public abstract DbCommand CreateCommand();

        public abstract DbDataAdapter CreateDataAdapter();

        /// <summary>
        /// 参数对象的名称（DbParameter.ParameterName）
        /// </summary>
        public virtual string FormatNameForParameter(string name)
        {
            // The default suits providers that match named @ parameters: for "Id" both methods
            // give "@Id". The SQL Server, MySql and SQLite drivers use this default.
            return "@" + name;
        }

        /// <summary>
        /// 参数在SQL语句中的写法
        /// </summary>
        public virtual string FormatNameForSql(string name)
        {
            return "@" + name;
        }
    }

    /// <summary>
    /// System.Data.SqlClient 驱动
    /// </summary>
    public class SqlServerDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new SqlConnection(connectionString); }
        public override DbCommand CreateCommand() { return new SqlCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new SqlDataAdapter(); }
    }

    /// <summary>
    /// OleDb 驱动，参数按位置以?标记
    /// </summary>
    public class OleDbDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new OleDbConnection(connectionString); }
        public override DbCommand CreateCommand() { return new OleDbCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new OleDbDataAdapter(); }
        public override string FormatNameForParameter(string name) { return name; }
        /// <summary>
        /// Every parameter becomes a bare ? in the SQL, so values bind by position and parameters
        /// must be added in the order their marks appear; for "Id" the parameter is named "Id" and
        /// the text gets "?".
        /// </summary>
        public override string FormatNameForSql(string name) { return "?"; }
    }

    /// <summary>
    /// ODBC 驱动，参数按位置以?标记
    /// </summary>
    public class OdbcDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new OdbcConnection(connectionString); }
        public override DbCommand CreateCommand() { return new OdbcCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new OdbcDataAdapter(); }
        public override string FormatNameForParameter(string name) { return name; }
        /// <summary>
        /// Same positional ? rule as the OleDb driver: the parameter keeps its bare name and the
        /// text gets "?".
        /// </summary>
        public override string FormatNameForSql(string name) { return "?"; }
    }

    /// <summary>
    /// System.Data.OracleClient 驱动，SQL中参数写作:name
    /// </summary>
    public class OracleDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new OracleConnection(connectionString); }
        public override DbCommand CreateCommand() { return new OracleCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new OracleDataAdapter(); }
        public override string FormatNameForParameter(string name) { return name; }
        /// <summary>
        /// The parameter object keeps the bare name while the SQL text uses a colon prefix: "Id" is
        /// named "Id" and written ":Id".
        /// </summary>
        public override string FormatNameForSql(string name) { return ":" + name; }
    }

    /// <summary>
    /// MySql.Data 驱动
    /// </summary>
    public class MySqlDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new MySqlConnection(connectionString); }
        public override DbCommand CreateCommand() { return new MySqlCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new MySqlDataAdapter(); }
    }

    /// <summary>
    /// System.Data.SQLite 驱动
    /// </summary>
    public class SQLiteDriver : DbDriver
    {
        public override DbConnection CreateConnection(string connectionString) { return new SQLiteConnection(connectionString); }
        public override DbCommand CreateCommand() { return new SQLiteCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new SQLiteDataAdapter(); }
    }
}
