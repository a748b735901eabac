/*
 * Maps each DbType to the CLR type that holds its values, using a fixed static table, and can lift
 * value types to their Nullable form so callers can represent database nulls.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EVDANO.DAC
{
    /// <summary>
    /// DbType与CLR类型的对应
    /// </summary>
    internal class DBDataTypeConverter
    {
        /// <summary>
        /// Several DbTypes share one CLR type: all five string kinds map to string, the three
        /// decimal kinds map to decimal, and Date, DateTime and DateTime2 map to DateTime.
        /// </summary>
        private static readonly Dictionary<DbType, Type> types = new Dictionary<DbType, Type>
        {
            { DbType.AnsiString, typeof(string) }, { DbType.AnsiStringFixedLength, typeof(string) },
            { DbType.String, typeof(string) }, { DbType.StringFixedLength, typeof(string) }, { DbType.Xml, typeof(string) },
            { DbType.Binary, typeof(byte[]) }, { DbType.Boolean, typeof(bool) }, { DbType.Byte, typeof(byte) },
            { DbType.SByte, typeof(sbyte) }, { DbType.Int16, typeof(short) }, { DbType.Int32, typeof(int) },
            { DbType.Int64, typeof(long) }, { DbType.UInt16, typeof(ushort) }, { DbType.UInt32, typeof(uint) },
            { DbType.UInt64, typeof(ulong) }, { DbType.Single, typeof(float) }, { DbType.Double, typeof(double) },
            { DbType.Currency, typeof(decimal) }, { DbType.Decimal, typeof(decimal) }, { DbType.VarNumeric, typeof(decimal) },
            { DbType.Date, typeof(DateTime) }, { DbType.DateTime, typeof(DateTime) }, { DbType.DateTime2, typeof(DateTime) },
            { DbType.DateTimeOffset, typeof(DateTimeOffset) }, { DbType.Time, typeof(TimeSpan) },
            { DbType.Guid, typeof(Guid) }, { DbType.Object, typeof(object) }
        };

        /// <summary>
        /// DbType对应的CLR类型
        /// </summary>
        /// <param name="dbType">数据类型</param>
        /// <param name="nullable">值类型是否返回Nullable形式</param>
        public static Type DbTypeToSystemType(DbType dbType, bool nullable)
        {
            // The dictionary indexer throws KeyNotFoundException for a DbType that is not in the
            // table.
            Type type = types[dbType];
            // Reference types are left unchanged even when nullable is true: Int32 gives int?, but
            // String and Binary still give string and byte[].
            if (nullable && type.IsValueType)
            {
                return typeof(Nullable<>).MakeGenericType(type);
            }
            return type;
        }
    }
}
