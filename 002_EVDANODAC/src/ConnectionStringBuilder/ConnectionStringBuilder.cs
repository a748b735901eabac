/*
 * Builds provider-specific connection strings from four values the caller sets: address, database
 * name, login and password. A caller gets a builder from ConnectionBuilderFactory, sets the
 * properties and then calls ToString, which formats them into the template for its driver and
 * dialect. Builders tied to one dialect throw NotSupportedException from ToString when given
 * another one. The OLE DB builder instead returns an empty string for a dialect it does not
 * handle, and the ODBC builder ignores the dialect.
 */
using System;
using System.Data.Common;
using System.IO;

namespace EVDANO.DAC.ConnectionStringBuilder
{
    /// <summary>
    /// 数据库连接字符器创建
    /// </summary>
    public abstract class ConnectionStringBuilder
    {
        /// <summary>
        /// Set once in the constructor; subclasses branch on it in ToString.
        /// </summary>
        protected EnumDialect dialectType;
        /// <summary>
        /// Only the two-argument constructor sets this; otherwise it keeps the enum default, the
        /// first member, SqlServerDataClient. Only the Oracle builder reads it.
        /// </summary>
        protected EnumDbDriver driverType;

        /// <summary>
        /// Internal, so types outside this assembly cannot derive from the class.
        /// </summary>
        internal ConnectionStringBuilder(EnumDialect dialectType)
        {
            this.dialectType = dialectType;
        }
        internal ConnectionStringBuilder(EnumDialect dialectType, EnumDbDriver driverType)
            : this(dialectType)
        {
            this.driverType = driverType;
        }
        /// <summary>
        /// 服务资源地址
        /// </summary>
        public String ServiceAddress { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public String DbName { get; set; }
        /// <summary>
        /// 登录账户名
        /// </summary>
        public String LoginName { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public String LoginPass { get; set; }

        /// <summary>
        /// Declared as an abstract override so each builder must replace object.ToString; the
        /// properties are read only at call time, so any change to them shows up in the next call.
        /// </summary>
        public abstract override string ToString();
    }

    internal class MySqlConnStrBuilder : ConnectionStringBuilder
    {
        /// <summary>
        /// Positional order: address, login, password, database name.
        /// </summary>
        string connStr = "server = {0}; user id = {1}; password = {2}; database = {3}";
        public MySqlConnStrBuilder(EnumDialect dialectType)
            : base(dialectType)
        {

        }

        public override string ToString()
        {
            String str = String.Empty;
            if (dialectType == EnumDialect.MySql)
            {
                str = string.Format(connStr, this.ServiceAddress, this.LoginName, this.LoginPass, this.DbName);
            }
            else
            {
                throw new NotSupportedException();
            }
            return str;
        }
    }

    internal class ODBCConnStrBuilder : ConnectionStringBuilder
    {
        public ODBCConnStrBuilder(EnumDialect dialectType)
            : base(dialectType)
        {

        }

        public override string ToString()
        {
            // DbName is used as the DSN name; ServiceAddress is not used and the dialect is not
            // checked.
            return string.Format("DSN={0};UID={1};Pwd={2}", this.DbName, this.LoginName, this.LoginPass);
        }
    }

    internal class OledbConnStrBuilder : ConnectionStringBuilder
    {
        public OledbConnStrBuilder(EnumDialect dialectType)
            : base(dialectType)
        {

        }

        public override string ToString()
        {
            string connStr = String.Empty;
            switch (dialectType)
            {
                case EnumDialect.Oracle:
                    // Through the msdaora provider, DbName holds the net service name and
                    // ServiceAddress is not used.
                    connStr = string.Format("Provider=msdaora;Data Source={0};User Id={1};Password={2};", this.DbName, this.LoginName, this.LoginPass);
                    break;
                case EnumDialect.SqlServer:
                    connStr = string.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID={2};Password={3}", this.ServiceAddress, this.DbName, this.LoginName, this.LoginPass);
                    break;
                case EnumDialect.Excel:
                    // Excel and Access both open the file named by ServiceAddress with the Jet
                    // provider; GetFullPath resolves a relative path against the current working
                    // directory and throws on null.
                    connStr = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", Path.GetFullPath(this.ServiceAddress));
                    break;
                case EnumDialect.Access:
                    connStr = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False", Path.GetFullPath(this.ServiceAddress));
                    break;
                // Any other dialect falls through, so ToString returns an empty string rather than
                // throwing.
                default:
                    break;
            }
            return connStr;
        }
    }

    internal class SQLiteConnStrBuilder : ConnectionStringBuilder
    {
        string connStr = "Data Source = {0}";
        public SQLiteConnStrBuilder(EnumDialect dialectType)
            : base(dialectType)
        {

        }

        public override string ToString()
        {
            String str = String.Empty;
            if (dialectType == EnumDialect.SQLite)
            {
                // ServiceAddress holds the database file path, passed as given.
                str = string.Format(connStr, this.ServiceAddress);
            }
            else
            {
                throw new NotSupportedException();
            }
            return str;
        }
    }

    internal class SqlServerConnStrBuilder : ConnectionStringBuilder
    {
        string connStr = "Data Source={0};Initial Catalog={1};User ID={2};Password={3}";
        public SqlServerConnStrBuilder(EnumDialect dialectType)
            : base(dialectType)
        {

        }

        public override string ToString()
        {
            String str = String.Empty;
            if (dialectType == EnumDialect.SqlServer)
            {
                // Example: ServiceAddress "srv", DbName "db", LoginName "u", LoginPass "p" gives
                // "Data Source=srv;Initial Catalog=db;User ID=u;Password=p".
                str = string.Format(connStr, this.ServiceAddress, this.DbName, this.LoginName, this.LoginPass);
            }
            else
            {
                throw new NotSupportedException();
            }
            return str;
        }
    }

    internal class OracleConnStrBuilder : ConnectionStringBuilder
    {
        public OracleConnStrBuilder(EnumDialect dialectType, EnumDbDriver driverType)
            : base(dialectType, driverType)
        {

        }

        public override string ToString()
        {
            // Only the Oracle dialect is accepted, whichever Oracle driver was chosen.
            if (dialectType != EnumDialect.Oracle)
            {
                throw new NotSupportedException();
            }
            // OracleDataAccess gets a full descriptor with the port fixed at 1521; every other
            // driver value falls through to the short form below.
            if (driverType == EnumDbDriver.OracleDataAccess)
            {
                // The managed client takes a full connect descriptor: ServiceAddress is the host and
                // DbName the service name.
                return string.Format("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT=1521))(CONNECT_DATA=(SERVICE_NAME={1})));User Id={2};Password={3}",
                    this.ServiceAddress, this.DbName, this.LoginName, this.LoginPass);
            }
            // System.Data.OracleClient takes the net service name, held in DbName as for OLEDB.
            return string.Format("Data Source={0};User ID={1};Password={2};Unicode=True", this.DbName, this.LoginName, this.LoginPass);
        }
    }
}
