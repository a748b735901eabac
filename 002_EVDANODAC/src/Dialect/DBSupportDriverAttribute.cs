/*
 * Repeatable attribute for enum fields that lists each driver able to reach that database type,
 * for example four drivers on EnumDialect.Oracle.
 */
using System;

namespace EVDANO.DAC.Dialect
{
    /// <summary>
    /// 标记数据库类型可用的数据库驱动
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DBSupportDriverAttribute : Attribute
    {
        public DBSupportDriverAttribute(EnumDbDriver driver)
        {
            Driver = driver;
        }

        /// <summary>
        /// 可用的数据库驱动
        /// </summary>
        public EnumDbDriver Driver { get; private set; }
    }
}
