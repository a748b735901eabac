/*
 * Maps a driver to the matching connection string builder and passes the dialect through
 * unchecked, so a driver and dialect that do not fit together only show up when the builder's
 * ToString runs. Both Oracle drivers share one builder, which also gets the driver so that it can
 * choose between two string formats.
 */
using System;

namespace EVDANO.DAC.ConnectionStringBuilder
{
    /// <summary>
    /// 连接字符串对象的工厂类
    /// </summary>
    public class ConnectionBuilderFactory
    {
        /// <summary>
        /// Private, so the class is used only through its static method.
        /// </summary>
        ConnectionBuilderFactory()
        {
        }

        public static ConnectionStringBuilder CreateBuilder(EnumDbDriver driverType, EnumDialect dialectType)
        {
            ConnectionStringBuilder pBuilder = null;

            switch (driverType)
            {
                case EnumDbDriver.SqlServerDataClient:
                    pBuilder = new SqlServerConnStrBuilder(dialectType);
                    break;
                case EnumDbDriver.Oledb:
                    pBuilder = new OledbConnStrBuilder(dialectType);
                    break;
                case EnumDbDriver.ODBC:
                    pBuilder = new ODBCConnStrBuilder(dialectType);
                    break;
                case EnumDbDriver.OracleDataClient:
                case EnumDbDriver.OracleDataAccess:
                    pBuilder = new OracleConnStrBuilder(dialectType, driverType);
                    break;
                case EnumDbDriver.MySqlDataClient:
                    pBuilder = new MySqlConnStrBuilder(dialectType);
                    break;
                case EnumDbDriver.SQLiteDataClient:
                    pBuilder = new SQLiteConnStrBuilder(dialectType);
                    break;
                default:
                    // Every named driver has a case above, so only a value cast from an integer
                    // outside the enum gets here, with that number as the message.
                    throw new NotSupportedException(driverType.ToString());
            }
            return pBuilder;
        }
    }
}
