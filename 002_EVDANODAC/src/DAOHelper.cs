/*
 * Supplies process-wide default database settings for the DAOs. The connection string is read once
 * from the application settings key "ConnectionString" and cached, while the driver and dialect
 * are fixed to SQL Server. BeginTransaction opens a transaction with these same three values.
 */
using System;

namespace EVDANO.DAC
{
    internal class DAOHelper
    {
        public static DbTransactionEx BeginTransaction()
        {
            return DACHelper.BeginTransaction(ConnectionString, Driver, DBVersion);
        }

        #region Class Def properities
        private static string connStrConfigName = "ConnectionString";

        private static string _connectionString = null;

        public static string ConnectionString
        {
            get
            {
                // The value is loaded on first access and reused afterwards; a missing or empty
                // setting throws.
                if (_connectionString == null)
                {
                    _connectionString = System.Configuration.ConfigurationSettings.AppSettings[connStrConfigName];
                    if (string.IsNullOrEmpty(_connectionString))
                    {
                        throw new Exception("无法读取配置节点[" + connStrConfigName + "]的数据库连接串，\r\n请在web.config或app.config配置");
                    }
                }
                return _connectionString;
            }
        }

        public static EnumDbDriver Driver
        {
            get
            {
                return EnumDbDriver.SqlServerDataClient;
            }
        }

        public static EnumDialect DBVersion
        {
            get
            {
                return EnumDialect.SqlServer;
            }
        }
        #endregion
    }
}
