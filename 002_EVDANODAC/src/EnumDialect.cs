namespace EVDANO.DAC
{
    /// <summary>
    /// 数据库方言（数据库类型）
    /// </summary>
    public enum EnumDialect
    {
        /// <summary>
        /// SQL Server数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.SqlServerDataClient)]
        [Dialect.DBSupportDriver(EnumDbDriver.Oledb)]
        [Dialect.DBSupportDriver(EnumDbDriver.ODBC)]
        SqlServer,
        /// <summary>
        /// Oracle数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.Oledb)]
        [Dialect.DBSupportDriver(EnumDbDriver.ODBC)]
        [Dialect.DBSupportDriver(EnumDbDriver.OracleDataClient)]
        [Dialect.DBSupportDriver(EnumDbDriver.OracleDataAccess)]
        Oracle,
        /// <summary>
        /// Excel文件
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.Oledb)]
        [Dialect.DBSupportDriver(EnumDbDriver.ODBC)]
        Excel,
        /// <summary>
        /// Access数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.Oledb)]
        [Dialect.DBSupportDriver(EnumDbDriver.ODBC)]
        Access,
        /// <summary>
        /// DB2数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.ODBC)]
        DB2,
        /// <summary>
        /// MySql数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.MySqlDataClient)]
        MySql,
        /// <summary>
        /// SQLite数据库
        /// </summary>
        [Dialect.DBSupportDriver(EnumDbDriver.SQLiteDataClient)]
        SQLite,
    }
}
