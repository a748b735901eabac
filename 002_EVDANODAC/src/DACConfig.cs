/*
 * Holds the process-wide database connection settings in one instance, built on first use of the
 * class from the DbDriver, DbDialect and ConnectionString app settings. InitParams looks up the
 * driver and dialect objects, then stores them with their enum values and the connection string.
 * The constructor calls it with the configured values, and callers can call it later to switch
 * settings.
 */
using System;
using System.Configuration;

namespace EVDANO.DAC
{
    /// <summary>
    /// 进程内默认的数据库连接参数，初始值读取配置文件appSettings的ConnectionString、DbDriver和DbDialect
    /// </summary>
    internal class DACConfig
    {
        private static readonly DACConfig current = new DACConfig();

        /// <summary>
        /// 当前进程的默认连接参数
        /// </summary>
        public static DACConfig Current
        {
            get { return current; }
        }

        private DACConfig()
        {
            // Defaults used when a setting is missing or empty: the SQL Server client driver and
            // the SQL Server dialect.
            EnumDbDriver driver = EnumDbDriver.SqlServerDataClient;
            EnumDialect dialect = EnumDialect.SqlServer;
            string driverName = ConfigurationManager.AppSettings["DbDriver"];
            if (!string.IsNullOrEmpty(driverName))
            {
                // Matches the enum name without regard to case. An unknown name throws, and
                // because this runs during type initialization the failure surfaces as a
                // TypeInitializationException.
                driver = (EnumDbDriver)Enum.Parse(typeof(EnumDbDriver), driverName, true);
            }
            string dialectName = ConfigurationManager.AppSettings["DbDialect"];
            if (!string.IsNullOrEmpty(dialectName))
            {
                dialect = DialectHelper.GetDialectByName(dialectName);
            }
            // If the ConnectionString key is missing, null is stored.
            InitParams(ConfigurationManager.AppSettings["ConnectionString"], driver, dialect);
        }

        public string ConnectionString { get; private set; }

        public EnumDbDriver DriverType { get; private set; }

        public EnumDialect DialectType { get; private set; }

        public Driver.DbDriver Driver { get; private set; }

        public Dialect.DbDialect Dialect { get; private set; }

        /// <summary>
        /// 设置默认连接参数；驱动或方言不受支持时抛出异常，原默认参数不变
        /// </summary>
        public void InitParams(string connectionString, EnumDbDriver driver, EnumDialect dialect)
        {
            Driver.DbDriver dbDriver = DbDriverHelper.GetDriver(driver);
            Dialect.DbDialect dbDialect = DialectHelper.GetDialect(dialect);
            ConnectionString = connectionString;
            DriverType = driver;
            DialectType = dialect;
            Driver = dbDriver;
            Dialect = dbDialect;
        }
    }
}
