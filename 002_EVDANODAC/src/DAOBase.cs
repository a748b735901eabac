/*
 * Base for data access objects: each subclass reports the database dialect it targets, and its
 * helpers are bound either to a shared transaction or to fresh connection settings. When
 * Transaction is set, both helper factories build on it and ignore the connection properties.
 * Otherwise they read the connection string, driver and dialect from the overridable properties,
 * which default to the DAOHelper values.
 */
using System.Data.Common;

namespace EVDANO.DAC
{
    /// <summary>
    /// 数据库访问基类
    /// </summary>
    internal abstract class DAOBase
    {
        /// <summary>
        /// 当前DAO数据库适配类型
        /// </summary>
        public abstract EnumDialect ThisDBVersion { get; }
        /// <summary>
        /// 数据库操作事务
        /// </summary>
        public DbTransactionEx Transaction { get; set; }
        /// <summary>
        /// SqlHelper
        /// </summary>
        /// <returns></returns>
        public SqlHelper GetSqlHelper()
        {
            // A non-null transaction wins, so every helper made from this DAO joins the same
            // connection and commit scope.
            if (Transaction == null)
                return new SqlHelper(ConnectionString, Driver, DBVersion);
            else
                return new SqlHelper(Transaction);
        }
        /// <summary>
        /// EntityHelper
        /// </summary>
        /// <returns></returns>
        public EntityHelper GetEntityHelper()
        {
            if (Transaction == null)
            {
                return new EntityHelper(ConnectionString, Driver, DBVersion);
            }
            else
                return new EntityHelper(Transaction);
        }
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        protected virtual string ConnectionString
        {
            get
            {
                return DAOHelper.ConnectionString;
            }
        }
        /// <summary>
        /// 数据库类型
        /// </summary>
        protected virtual EnumDbDriver Driver
        {
            get
            {
                return DAOHelper.Driver;
            }
        }
        /// <summary>
        /// 数据库适配类型
        /// </summary>
        protected virtual EnumDialect DBVersion
        {
            get
            {
                return DAOHelper.DBVersion;
            }
        }
    }
}
