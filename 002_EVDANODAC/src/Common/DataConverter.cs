/*
 * Converts a database value to a target property type, chosen by that type: Guid, string, enum, or
 * else a general type change, all using the invariant culture.
 */
using System;
using System.Globalization;

namespace EVDANO.DAC.Common
{
    /// <summary>
    /// 数据库值与实体属性值之间的类型转换
    /// </summary>
    internal class DataConverter
    {
        /// <summary>
        /// 将值转换为目标类型；null和DBNull返回null
        /// </summary>
        public static object ConvertData(object value, Type srcType, Type destType)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            // A Nullable target converts to its underlying type, so int? is handled as int.
            Type type = Nullable.GetUnderlyingType(destType) ?? destType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(Guid))
            {
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (type.IsEnum)
            {
                // Enum names parse without regard to case. Numbers first become the enum's
                // underlying type, so a long 2 for an int-based enum gives the member whose value
                // is 2.
                return value is string ? Enum.Parse(type, (string)value, true)
                    : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
