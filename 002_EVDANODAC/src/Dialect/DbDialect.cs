/*
 * Supplies per-database SQL details: quoting identifiers that collide with a shared reserved-word
 * list, and the query that reads the server's current time. Subclasses supply only the quote style
 * and the time query. CheckAndFormatKeyword and SupportDBTimeSelect are derived from those two
 * members.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.Dialect
{
    /// <summary>
    /// 数据库方言基类：关键字处理和数据库时间查询
    /// </summary>
    public abstract class DbDialect
    {
        /// <summary>
        /// 各数据库通用的SQL保留字
        /// </summary>
        private static readonly HashSet<string> keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "add", "all", "alter", "and", "as", "asc", "between", "by", "check", "column", "comment", "create",
            "date", "default", "delete", "desc", "distinct", "drop", "exists", "from", "group", "having", "in",
            "index", "insert", "into", "is", "key", "level", "like", "not", "null", "number", "on", "or", "order",
            "primary", "select", "set", "size", "table", "time", "to", "union", "unique", "update", "user",
            "values", "view", "where"
        };

        /// <summary>
        /// 名称是保留字时加上数据库的标识符引号，否则原样返回
        /// </summary>
        public string CheckAndFormatKeyword(string name)
        {
            // Lookup ignores case, so "Order" and "ORDER" both match; null, empty and non-reserved
            // names pass through unquoted.
            if (string.IsNullOrEmpty(name) || !keywords.Contains(name))
            {
                return name;
            }
            // For example, "order" becomes [order] on SQL Server, `order` on MySql, "order" on
            // SQLite and "ORDER" on Oracle.
            return QuoteIdentifier(name);
        }

        /// <summary>
        /// 用数据库的标识符引号括起名称
        /// </summary>
        protected abstract string QuoteIdentifier(string name);

        /// <summary>
        /// 是否可以查询数据库时间
        /// </summary>
        public virtual bool SupportDBTimeSelect
        {
            // True whenever a subclass returns a non-empty query, so SQLite's null makes it false
            // without an override of its own.
            get { return !string.IsNullOrEmpty(DBTimeSelectSQL); }
        }

        /// <summary>
        /// 查询数据库当前时间的SQL，结果为DateTime
        /// </summary>
        public abstract string DBTimeSelectSQL { get; }
    }

    /// <summary>
    /// SQL Server方言
    /// </summary>
    public class SqlServer : DbDialect
    {
        protected override string QuoteIdentifier(string name)
        {
            return "[" + name + "]";
        }

        public override string DBTimeSelectSQL
        {
            get { return "select getdate()"; }
        }
    }

    /// <summary>
    /// Oracle方言，未加引号的名称以大写存储
    /// </summary>
    public class Oracle : DbDialect
    {
        protected override string QuoteIdentifier(string name)
        {
            // Upper-cases the name because a quoted Oracle identifier is case-sensitive while
            // unquoted names are stored in upper case, so the quoted form must match the stored
            // name.
            return "\"" + name.ToUpper() + "\"";
        }

        public override string DBTimeSelectSQL
        {
            // dual is Oracle's one-row table, used because Oracle requires a from clause.
            get { return "select sysdate from dual"; }
        }
    }

    /// <summary>
    /// MySql方言
    /// </summary>
    public class MySql : DbDialect
    {
        protected override string QuoteIdentifier(string name)
        {
            return "`" + name + "`";
        }

        public override string DBTimeSelectSQL
        {
            get { return "select now()"; }
        }
    }

    /// <summary>
    /// SQLite方言，数据库没有日期时间类型，不查询数据库时间
    /// </summary>
    public class SQLite : DbDialect
    {
        protected override string QuoteIdentifier(string name)
        {
            return "\"" + name + "\"";
        }

        public override string DBTimeSelectSQL
        {
            // Returning null here makes SupportDBTimeSelect false.
            get { return null; }
        }
    }
}
