/*
 * Converts in both directions between EnumDbDriver values and DbDriver instances; each call to the
 * enum overload creates a new driver object.
 */
using System;
using EVDANO.DAC.Driver;

namespace EVDANO.DAC
{
    /// <summary>
    /// 驱动枚举与驱动实例之间的转换
    /// </summary>
    internal class DbDriverHelper
    {
        public static DbDriver GetDriver(EnumDbDriver driver)
        {
            switch (driver)
            {
                case EnumDbDriver.SqlServerDataClient:
                    return new SqlServerDriver();
                case EnumDbDriver.Oledb:
                    return new OleDbDriver();
                case EnumDbDriver.ODBC:
                    return new OdbcDriver();
                // Both Oracle values build the same OracleDriver, so converting back always yields
                // OracleDataClient and OracleDataAccess is not recovered.
                case EnumDbDriver.OracleDataClient:
                case EnumDbDriver.OracleDataAccess:
                    return new OracleDriver();
                case EnumDbDriver.MySqlDataClient:
                    return new MySqlDriver();
                case EnumDbDriver.SQLiteDataClient:
                    return new SQLiteDriver();
                default:
                    // Any other value raises NotSupportedException carrying its name.
                    throw new NotSupportedException(driver.ToString());
            }
        }

        public static EnumDbDriver GetDriver(DbDriver driver)
        {
            // The checks use is, so a subclass of a listed driver maps to the first base class it
            // derives from in this order; an unknown driver type throws NotSupportedException with
            // its type name.
            if (driver is SqlServerDriver) return EnumDbDriver.SqlServerDataClient;
            if (driver is OleDbDriver) return EnumDbDriver.Oledb;
            if (driver is OdbcDriver) return EnumDbDriver.ODBC;
            if (driver is OracleDriver) return EnumDbDriver.OracleDataClient;
            if (driver is MySqlDriver) return EnumDbDriver.MySqlDataClient;
            if (driver is SQLiteDriver) return EnumDbDriver.SQLiteDataClient;
            throw new NotSupportedException(driver.GetType().Name);
        }
    }
}
