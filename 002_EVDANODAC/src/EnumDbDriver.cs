namespace EVDANO.DAC
{
    /// <summary>
    /// 数据库驱动对象
    /// </summary>
    public enum EnumDbDriver
    {
        /// <summary>
        /// 微软数据客户端 - 不需要单独安装驱动,此驱动只能用来连接SQLServer数据库
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.SqlServer)]
        SqlServerDataClient,
        /// <summary>
        /// OLEDB数据访问接口 - 不需要单独安装驱动
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.SqlServer)]
        [Driver.DriverSupportDB(EnumDialect.Oracle)]
        [Driver.DriverSupportDB(EnumDialect.Excel)]
        [Driver.DriverSupportDB(EnumDialect.Access)]
        Oledb,
        /// <summary>
        /// ODBC [未测试- 不需要单独安装驱动]
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.SqlServer)]
        [Driver.DriverSupportDB(EnumDialect.Oracle)]
        [Driver.DriverSupportDB(EnumDialect.Excel)]
        [Driver.DriverSupportDB(EnumDialect.Access)]
        [Driver.DriverSupportDB(EnumDialect.DB2)]
        ODBC,
        /// <summary>
        /// Oracle.net客户端
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.Oracle)]
        OracleDataClient,
        /// <summary>
        /// Oracle.net访问接口
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.Oracle)]
        OracleDataAccess,
        /// <summary>
        /// MySql .NET客户端 - 连接MySQL数据库时需要安装MySql Connect For .net 的驱动
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.MySql)]
        MySqlDataClient,
        /// <summary>
        /// SQLite .net客户端 
        /// </summary>
        [Driver.DriverSupportDB(EnumDialect.SQLite)]
        SQLiteDataClient,
    }
}
