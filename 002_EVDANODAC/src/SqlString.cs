/*
 * Splits a SQL statement into literal text and named parameters, then writes it out again in a
 * driver's own parameter notation. Parse scans from left to right. It copies quoted runs and @@
 * names as text, and turns @name, :name, ?name and a bare ? into SqlStringParameter parts. Add
 * flushes the pending text before each parameter, so the parts keep their source order.
 * GetParameter lists the parameters in that order, and SqlParameterFormatter walks the parts,
 * replacing each parameter with driver.FormatNameForSql and copying text unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EVDANO.DAC.Driver;

namespace EVDANO.DAC
{
    /// <summary>
    /// SQL语句的组成部分：文本或参数
    /// </summary>
    internal interface ISqlStringPart : IEnumerable
    {
    }

    /// <summary>
    /// SQL语句中原样保留的文本
    /// </summary>
    internal class SqlStringText : ISqlStringPart
    {
        public SqlStringText(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public IEnumerator GetEnumerator()
        {
            return new SingleStringEnumerator(this);
        }
    }

    /// <summary>
    /// SQL语句中的参数（@name、:name、?name，或按位置的?，依次命名为p1、p2…）
    /// </summary>
    internal class SqlStringParameter : ISqlStringPart
    {
        public SqlStringParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IEnumerator GetEnumerator()
        {
            return new SingleStringEnumerator(this);
        }
    }

    /// <summary>
    /// 解析后的SQL语句，由文本和参数依次组成
    /// </summary>
    internal class SqlString : ISqlStringPart
    {
        /// <summary>
        /// Text and parameter parts in the order they appear. Adjacent text never forms two parts,
        /// because Add is only called at a parameter and at the end.
        /// </summary>
        private readonly List<ISqlStringPart> parts = new List<ISqlStringPart>();

        /// <summary>
        /// 解析SQL语句中的参数，引号中的文本和@@变量不是参数
        /// </summary>
        public static SqlString Parse(string sql)
        {
            SqlString result = new SqlString();
            StringBuilder text = new StringBuilder();
            // Counter for bare ? placeholders, so the first becomes p1 and the second p2. Named
            // parameters do not advance it.
            int positional = 1;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    // A quote without a closing partner runs to the end of the statement, so the
                    // rest is copied as text and no parameters are found in it.
                    int end = sql.IndexOf(c, i + 1);
                    end = end < 0 ? sql.Length - 1 : end;
                    text.Append(sql, i, end - i + 1);
                    i = end + 1;
                }
                else if (c == '@' && i + 1 < sql.Length && sql[i + 1] == '@')
                {
                    // @@ followed by a name, such as @@IDENTITY, is copied whole as text so that
                    // the inner @ is not read as a parameter prefix.
                    int end = NameEnd(sql, i + 2);
                    text.Append(sql, i, end - i);
                    i = end;
                }
                else if ((c == '@' || c == ':' || c == '?') && NameEnd(sql, i + 1) > i + 1)
                {
                    int end = NameEnd(sql, i + 1);
                    result.Add(text, new SqlStringParameter(sql.Substring(i + 1, end - i - 1)));
                    i = end;
                }
                else if (c == '?')
                {
                    result.Add(text, new SqlStringParameter("p" + positional++));
                    i++;
                }
                else
                {
                    text.Append(c);
                    i++;
                }
            }
            // Flushes the trailing text. Passing null adds no parameter.
            result.Add(text, null);
            return result;
        }

        /// <summary>
        /// Returns the index just past the run of letters, digits and underscores that begins at
        /// start, or start itself when no such character is there.
        /// </summary>
        private static int NameEnd(string sql, int start)
        {
            int end = start;
            while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
            {
                end++;
            }
            return end;
        }

        private void Add(StringBuilder text, SqlStringParameter parameter)
        {
            if (text.Length > 0)
            {
                parts.Add(new SqlStringText(text.ToString()));
                // Clearing the builder lets the same StringBuilder collect the next run of text.
                text.Length = 0;
            }
            if (parameter != null)
            {
                parts.Add(parameter);
            }
        }

        /// <summary>
        /// 按出现顺序返回语句中的参数
        /// </summary>
        public List<SqlStringParameter> GetParameter()
        {
            List<SqlStringParameter> list = new List<SqlStringParameter>();
            foreach (ISqlStringPart part in parts)
            {
                if (part is SqlStringParameter)
                {
                    list.Add((SqlStringParameter)part);
                }
            }
            return list;
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerating a SqlString yields its parts in source order, which
            // SqlParameterFormatter relies on to rebuild the statement.
            return parts.GetEnumerator();
        }
    }

    /// <summary>
    /// 按驱动的参数写法重写SQL语句
    /// </summary>
    internal class SqlParameterFormatter
    {
        public static string GetFormatedSQL(SqlString sql, DbDriver driver)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ISqlStringPart part in sql)
            {
                SqlStringParameter parameter = part as SqlStringParameter;
                sb.Append(parameter != null ? driver.FormatNameForSql(parameter.Name) : ((SqlStringText)part).Text);
            }
            return sb.ToString();
        }
    }
}
