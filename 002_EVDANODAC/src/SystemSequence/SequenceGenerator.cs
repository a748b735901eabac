/*
 * Produces the next value of a stored sequence from its template. SequenceGeneratorFactory loads
 * the key's row through SequenceDAC and deserializes SEQ_TEMPLATE into a SequenceGenerator. The
 * public Next takes a lock for the key, opens a transaction and calls the internal Next. For an
 * IntSequenceTemplate, the internal Next advances the value by reading and writing SEQ_CURRENT.
 * For any other template, it joins the output of each sub-template and recurses into referenced
 * sequences on the same transaction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 序列生成器，按保存的序列模板生成下一个序列值
    /// </summary>
    public class SequenceGenerator
    {
        internal SequenceGenerator(string key, SequenceTemplate template)
        {
            Key = key;
            Template = template;
        }

        /// <summary>
        /// 序列的键值
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 序列模板
        /// </summary>
        public SequenceTemplate Template { get; private set; }

        /// <summary>
        /// 生成下一个序列值
        /// </summary>
        public string Next()
        {
            return Next(null);
        }

        /// <summary>
        /// 每个键值一个锁对象，本进程内同一序列的值逐个生成
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> lockers = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// 以绑定值生成下一个序列值，读取、计算和保存在同一事务中完成
        /// </summary>
        /// <param name="bindingValues">数据绑定模板{name}的值</param>
        public string Next(IDictionary<string, object> bindingValues)
        {
            // GetOrAdd stores only one object per key, so every caller with the same key locks on
            // the same object even when two of them add it at once.
            lock (lockers.GetOrAdd(Key, k => new object()))
            {
                using (DbTransactionEx tran = DACHelper.BeginTransaction())
                {
                    // Commit runs only after the value has been computed and saved. If anything
                    // throws, the using block disposes the transaction without committing it.
                    string value = Next(tran, bindingValues);
                    tran.Commit();
                    return value;
                }
            }
        }

        internal string Next(DbTransactionEx tran, IDictionary<string, object> bindingValues)
        {
            string origin;
            // Only IntSequenceTemplate keeps state in SEQ_CURRENT. Generate receives the stored
            // value, or null when there is no row, and returns the display text; the raw value
            // comes back through origin and is saved.
            if (Template is IntSequenceTemplate)
            {
                SequenceDAC dac = new SequenceDAC(tran);
                SequenceValue current = dac.GetCurrentValue(Key);
                string text = Template.Generate(current == null ? null : current.Current, out origin);
                dac.UpdateCurrentValue(Key, origin);
                return text;
            }

            // A template that is not complex is handled as a one-element list, so the same loop
            // serves both cases.
            List<SequenceTemplate> parts = Template is ComplexSequenceTemplate
                ? ((ComplexSequenceTemplate)Template).SubTemplates : new List<SequenceTemplate> { Template };
            StringBuilder sb = new StringBuilder();
            foreach (SequenceTemplate part in parts)
            {
                if (part is ReferenceSequenceTemplate)
                {
                    // The referenced sequence is loaded and advanced on this same transaction, so
                    // its update commits or fails together with this one. Its own lock is not
                    // taken here.
                    sb.Append(SequenceGeneratorFactory.GetGenerator(((ReferenceSequenceTemplate)part).ReferenceKey, tran).Next(tran, bindingValues));
                    continue;
                }
                if (part is DataBindSequenceTemplate)
                {
                    List<SequenceBindingValue> values = new List<SequenceBindingValue>();
                    // Null binding values are treated as an empty set. The names and values are
                    // copied into the template's BingdingValues before it generates its text.
                    foreach (KeyValuePair<string, object> pair in bindingValues ?? new Dictionary<string, object>())
                    {
                        values.Add(new SequenceBindingValue { BindingName = pair.Key, Value = pair.Value });
                    }
                    ((DataBindSequenceTemplate)part).BingdingValues = values;
                }
                // Other parts receive null as their current value, and their origin output is not
                // saved.
                sb.Append(part.Generate(null, out origin));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 根据保存的序列模板创建序列生成器
    /// </summary>
    internal class SequenceGeneratorFactory
    {
        public static SequenceGenerator GetGenerator(string key)
        {
            return GetGenerator(key, null);
        }

        internal static SequenceGenerator GetGenerator(string key, DbTransactionEx tran)
        {
            // Reads on the caller's transaction when one is given; otherwise the read happens in a
            // short transaction of its own.
            SequenceValue value = new SequenceDAC(tran).GetCurrentValue(key);
            if (value == null)
            {
                // An unknown key raises ArgumentException with "key" as the parameter name.
                throw new ArgumentException("序列[" + key + "]不存在", "key");
            }
            return new SequenceGenerator(key, TemplateDeserializer.Deserialize(value.Template));
        }
    }
}
