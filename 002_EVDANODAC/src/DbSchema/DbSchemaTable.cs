/*
 * Holds table names and owners read from a database schema, with a list type that finds a table by
 * name regardless of case.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.DbSchema
{
    /// <summary>
    /// 数据库表
    /// </summary>
    [Serializable]
    public class DbSchemaTable
    {
        /// <summary>
        /// 表名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 表所属数据库用户
        /// </summary>
        public string Owner { get; set; }
    }

    /// <summary>
    /// 数据库表集合
    /// </summary>
    [Serializable]
    public class DbSchemaTableCollection : List<DbSchemaTable>
    {
        public DbSchemaTableCollection()
        {
        }

        /// <summary>
        /// Copies the given list's items into the new collection.
        /// </summary>
        public DbSchemaTableCollection(List<DbSchemaTable> tables)
            : base(tables)
        {
        }

        /// <summary>
        /// 按名称查找表（不区分大小写），找不到时返回null
        /// </summary>
        public DbSchemaTable GetTable(string name)
        {
            // Returns the first match in list order; string.Equals treats two nulls as equal, so
            // GetTable(null) finds a table whose Name is null.
            return Find(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
