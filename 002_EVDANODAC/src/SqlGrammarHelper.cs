/*
 * Builds dialect-specific SQL that counts the rows of a query or table and fetches one page of
 * them. Both public methods first pass their input through Source, which leaves a bare table name
 * as it is and wraps anything else as a subquery, always under the alias t0, so each dialect's
 * template can refer to t0. The dialect given to the constructor picks the page template, and any
 * dialect other than MySql, SQLite, SqlServer and Oracle throws NotSupportedException.
 */
using System;
using System.Text.RegularExpressions;

namespace EVDANO.DAC
{
    /// <summary>
    /// 各数据库的计数和分页SQL
    /// </summary>
    internal class SqlGrammarHelper
    {
        private readonly EnumDialect dialect;

        public SqlGrammarHelper(EnumDialect dialect)
        {
            this.dialect = dialect;
        }

        /// <summary>
        /// 表名原样使用，查询语句作为子查询，别名t0
        /// </summary>
        private static string Source(string sqlOrTable)
        {
            string text = sqlOrTable.Trim();
            // Input made only of word characters, dots, brackets, backticks and double quotes is
            // treated as a table name: "dbo.[book]" becomes "dbo.[book] t0", while "select * from
            // book" becomes "(select * from book) t0".
            return Regex.IsMatch(text, @"^[\w.\[\]`""]+$") ? text + " t0" : "(" + text + ") t0";
        }

        /// <summary>
        /// 查询结果总行数的SQL
        /// </summary>
        public string GetTotalSql(string sql)
        {
            return "select count(*) from " + Source(sql);
        }

        /// <summary>
        /// 按排序列取第startIndex到endIndex行（从1开始）的SQL
        /// </summary>
        public string GetPageSql(string sqlOrTable, long startIndex, long endIndex, int pageNumber, int pageSize, string orderColumn)
        {
            string source = Source(sqlOrTable);
            switch (dialect)
            {
                case EnumDialect.MySql:
                case EnumDialect.SQLite:
                    // LIMIT takes the row count and OFFSET the number of rows skipped, so rows 3
                    // to 4 give "limit 2 offset 2".
                    return string.Format("select t0.* from {0} order by {1} limit {2} offset {3}", source, orderColumn, endIndex - startIndex + 1, startIndex - 1);
                case EnumDialect.SqlServer:
                    // Rows are numbered by orderColumn, and those whose number lies between
                    // startIndex and endIndex, both inclusive, are kept in that order.
                    return string.Format("select * from (select row_number() over (order by {1}) as row_index__, t0.* from {0}) t1 where row_index__ between {2} and {3} order by row_index__", source, orderColumn, startIndex, endIndex);
                case EnumDialect.Oracle:
                    // rownum is assigned after the innermost order by. The middle query caps the
                    // result at endIndex, and the outer query drops rows below startIndex through
                    // the aliased row_index__ column.
                    return string.Format("select * from (select t1.*, rownum row_index__ from (select t0.* from {0} order by {1}) t1 where rownum <= {3}) where row_index__ >= {2}", source, orderColumn, startIndex, endIndex);
                default:
                    throw new NotSupportedException(dialect.ToString());
            }
        }
    }
}
