using System;
using System.Collections.Generic;

namespace EVDANO.DAC.DbSchema
{
    /// <summary>
    /// 数据库表字段
    /// </summary>
    [Serializable]
    public class DbSchemaColumn
    {
        /// <summary>
        /// 所属表名称
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public string DataType { get; set; }

        public bool IsNullable { get; set; }

        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// 字符长度
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// 数值精度
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// 小数位数
        /// </summary>
        public int Scale { get; set; }

        /// <summary>
        /// 字段在表中的位置
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// 字段说明
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// 数据库表字段集合
    /// </summary>
    [Serializable]
    public class DbSchemaColumnCollection : List<DbSchemaColumn>
    {
        public DbSchemaColumnCollection()
        {
        }

        public DbSchemaColumnCollection(List<DbSchemaColumn> columns)
            : base(columns)
        {
        }

        /// <summary>
        /// 指定表（不区分大小写）的字段，作为新的集合返回
        /// </summary>
        public DbSchemaColumnCollection GetColumns(string tableName)
        {
            return new DbSchemaColumnCollection(FindAll(c => string.Equals(c.TableName, tableName, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
