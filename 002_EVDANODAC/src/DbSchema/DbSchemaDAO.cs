/*
 * Defines the per-database schema reader and the helper that picks one by dialect. GetProvider
 * chooses the reader class from the dialect alone. It then passes the connection string, driver
 * and dialect to a new SqlHelper stored on the reader, and every query in the readers goes through
 * that helper.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EVDANO.DAC;

namespace EVDANO.DAC.DbSchema
{
    /// <summary>
    /// 数据库独立元素的DAO基类
    /// </summary>
    public abstract class DbSchemaDAO
    {
        /// <summary>
        /// Public and set after construction by GetProvider; a reader made any other way needs it
        /// set before any Get call.
        /// </summary>
        public SqlHelper helper;
        /// <summary>
        /// 获取用户定义的表结构
        /// </summary>
        public abstract List<DbSchemaTable> GetUserTables();
        /// <summary>
        /// 获取用户定义的表字段列表
        /// </summary>
        public abstract List<DbSchemaColumn> GetUserTableColumns();
        /// <summary>
        /// 获取用户定义的视图结构
        /// </summary>
        public abstract List<DbSchemaView> GetUserViews();
        /// <summary>
        /// 获取用户定义的视图字段列表
        /// </summary>
        public abstract List<DbSchemaColumn> GetUserViewColumns();
    }

    internal class DbSchemaProviderHelper
    {
        public static DbSchemaDAO GetProvider()
        {
            // Uses the values of the current DAC configuration.
            return GetProvider(DACConfig.Current.ConnectionString, DACConfig.Current.DriverType, DACConfig.Current.DialectType);
        }
        public static DbSchemaDAO GetProvider(String connectionString, EnumDbDriver driverType, EnumDialect dialectType)
        {
            DbSchemaDAO provider = null;
            // Only SqlServer, MySql, SQLite and Oracle have readers; any other dialect, such as
            // Excel or Access, throws below.
            if (dialectType == EnumDialect.SqlServer)
            {
                provider = new SqlServerSchemaDAO();
            }
            else if (dialectType == EnumDialect.MySql)
            {
                provider = new MySqlSchemaDAO();
            }
            else if (dialectType == EnumDialect.SQLite)
            {
                provider = new SQLiteSchemaDAO();
            }
            else if (dialectType == EnumDialect.Oracle)
            {
                provider = new OracleSchemaDAO();
            }
            else
            {
                throw new NotSupportedException();
            }
            provider.helper = new SqlHelper(connectionString, driverType, dialectType);
            return provider;
        }
    }
}
