/*
 * Rewrites each $Name outside quoted text into a reference to the matching command parameter, so
 * the value still travels as a parameter rather than as literal SQL. The text is scanned one
 * character at a time while the open quote is tracked.
 */
using System.Data.Common;
using System.Text;

namespace EVDANO.DAC
{
    /// <summary>
    /// 把SQL语句中引号外的$Name占位符换成对同名参数的引用，值仍以参数传递
    /// </summary>
    internal class PartialSqlString
    {
        public static string Convert(string sql, DbParameterCollection parameters)
        {
            // Without a $ there is nothing to replace, so the string is returned unchanged.
            if (string.IsNullOrEmpty(sql) || sql.IndexOf('$') < 0)
            {
                return sql;
            }
            StringBuilder sb = new StringBuilder();
            char quote = '\0';
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (quote == '\0' && c == '$')
                {
                    int end = i + 1;
                    while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
                    {
                        end++;
                    }
                    DbParameter parameter = Find(parameters, sql.Substring(i + 1, end - i - 1));
                    if (parameter != null)
                    {
                        string name = parameter.ParameterName;
                        // Names already starting with @, : or ? are used as they are; other names
                        // get @. With parameter "@Id", "where id = $Id and n = '$Id'" becomes
                        // "where id = @Id and n = '$Id'".
                        sb.Append("@:?".IndexOf(name[0]) >= 0 ? name : "@" + name);
                        i = end;
                        continue;
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    // A quote outside strings opens one, the same quote closes it, and the other
                    // quote kind inside a string is ignored.
                    quote = quote == '\0' ? c : (quote == c ? '\0' : quote);
                }
                // Also reached for a $ whose name has no parameter, so that $ and the name after
                // it are copied unchanged.
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        private static DbParameter Find(DbParameterCollection parameters, string name)
        {
            foreach (DbParameter parameter in parameters)
            {
                // The prefixes @, : and ? are stripped before a case-insensitive compare, and an
                // empty name after $ never matches.
                if (name.Length > 0 && string.Equals(parameter.ParameterName.TrimStart('@', ':', '?'), name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return parameter;
                }
            }
            return null;
        }
    }
}
