/*
 * Reads and writes rows of the SYS_SEQUENCE table, keyed by SEQ_KEY. It works either inside the
 * caller's transaction or, when none is given, in a transaction of its own for each call. Every
 * public method goes through Run, which builds a DbCommandEx on that transaction's connection and
 * binds the values in order as string parameters for the ? placeholders. Run then calls the
 * supplied delegate and commits only a transaction it opened itself.
 */
using System;
using System.Data;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 序列表SYS_SEQUENCE的读写（建表脚本见sql/SYS_SEQUENCE.sql），每个键值一行
    /// </summary>
    internal class SequenceDAC
    {
        /// <summary>
        /// Transaction owned by the caller. When it is null, Run opens, commits and disposes a
        /// transaction for each call.
        /// </summary>
        private readonly DbTransactionEx tran;

        /// <summary>
        /// 在指定事务中读写；事务为null时每次操作在默认连接的新事务中完成
        /// </summary>
        public SequenceDAC(DbTransactionEx tran)
        {
            this.tran = tran;
        }

        public void CreateNewSequence(string key, string currentValue, SequenceTemplate template)
        {
            // The template is stored as its ToString text, which SequenceGeneratorFactory later
            // reads back through TemplateDeserializer.Deserialize. A null template is stored as
            // null.
            Run("insert into SYS_SEQUENCE (SEQ_KEY, SEQ_CURRENT, SEQ_TEMPLATE) values (?, ?, ?)",
                cmd => cmd.ExecuteNonQuery(), key, currentValue, template == null ? null : template.ToString());
        }

        public bool ExistSequence(string key)
        {
            // Existence depends only on whether a row is found, so a row whose SEQ_CURRENT is null
            // still counts as existing.
            return GetCurrentValue(key) != null;
        }

        /// <summary>
        /// 读取序列的当前值、格式和模板；序列不存在时返回null
        /// </summary>
        public SequenceValue GetCurrentValue(string key)
        {
            return Run("select SEQ_CURRENT, SEQ_FORMAT, SEQ_TEMPLATE from SYS_SEQUENCE where SEQ_KEY = ?", cmd =>
            {
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    // When no row matches the key, the method returns null rather than throwing.
                    if (!reader.Read())
                    {
                        return null;
                    }
                    return new SequenceValue
                    {
                        Current = reader.IsDBNull(0) ? null : reader.GetString(0),
                        Format = reader.IsDBNull(1) ? null : reader.GetString(1),
                        Template = reader.IsDBNull(2) ? null : reader.GetString(2)
                    };
                }
            }, key);
        }

        public void UpdateCurrentValue(string key, string value)
        {
            // Values are bound in placeholder order, so value comes before key. An unknown key
            // updates no row and raises nothing.
            Run("update SYS_SEQUENCE set SEQ_CURRENT = ? where SEQ_KEY = ?", cmd => cmd.ExecuteNonQuery(), value, key);
        }

        private T Run<T>(string sql, Func<DbCommandEx, T> action, params string[] values)
        {
            // Uses the caller's transaction when there is one; otherwise it opens a new one on the
            // default connection.
            DbTransactionEx current = tran ?? DACHelper.BeginTransaction();
            try
            {
                DbCommandEx cmd = new DbCommandEx(current.Driver, current.Dialect, sql);
                cmd.Connection = current.Connection;
                cmd.Transaction = current;
                foreach (string value in values)
                {
                    cmd.AddParameterValue(value, DbType.String);
                }
                T result = action(cmd);
                // Only a transaction opened here is committed. A caller's transaction is left for
                // the caller to commit.
                if (tran == null)
                {
                    current.Commit();
                }
                return result;
            }
            finally
            {
                // If the delegate throws, a transaction opened here is disposed without ever being
                // committed.
                if (tran == null)
                {
                    current.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// 序列表中一个键值的记录
    /// </summary>
    internal class SequenceValue
    {
        public string Current { get; set; }
        public string Format { get; set; }
        public string Template { get; set; }
    }
}
