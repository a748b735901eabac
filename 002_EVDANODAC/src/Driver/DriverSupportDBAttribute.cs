/*
 * Repeatable attribute for enum fields that records, as EnumDialect values, which database types a
 * driver can connect to, with one attribute per supported database.
 */
using System;

namespace EVDANO.DAC.Driver
{
    /// <summary>
    /// 标记数据库驱动支持的数据库类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DriverSupportDBAttribute : Attribute
    {
        public DriverSupportDBAttribute(EnumDialect dialectType)
        {
            DialectType = dialectType;
        }

        /// <summary>
        /// 支持的数据库类型
        /// </summary>
        public EnumDialect DialectType { get; private set; }
    }
}
