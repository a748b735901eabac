/*
 * Static entry points for sequences stored through SequenceDAC. NewSequence stores a template
 * under a key. Before storing, it moves each integer counter inside a composite template into its
 * own stored sequence, puts a ReferenceSequenceTemplate in its place, and then returns the
 * generator from SequenceGeneratorFactory. GetNextTableColumnID produces the next number for a
 * table and column: a per-key lock object serializes callers in this process, and the read,
 * increment and write happen inside one committed transaction.
 */
using EVDANO.DAC;
using System;
using System.Collections.Concurrent;

namespace EVDANO.DAC.SystemSequence
{
	/// <summary>
	/// 系统序列号管理类，用于创建和获取序列
	/// </summary>
	public class SysSequence
    {
        /// <summary>
        /// Holds one lock object per "table|column" key; getKey creates it on first use and it is
        /// never removed.
        /// </summary>
        static ConcurrentDictionary<string,object> locker = new ConcurrentDictionary<string,object>();

        /// <summary>
        /// 根据指定键值获取序列生成器
        /// </summary>
        /// <param name="key">序列的键值</param>
        /// <returns></returns>
        public static SequenceGenerator GetGenerator(string key)
        {
            return SequenceGeneratorFactory.GetGenerator(key);
        }


        /// <summary>
        /// 根据指定键值创建一个自增型序列
        /// </summary>
        /// <param name="key">序列健值</param>
        /// <returns></returns>
        public static SequenceGenerator NewIncSequence(string key)
        {
            // A default IntSequenceTemplate starts at 1 with step 1 and no maximum.
            return NewSequence(key, new IntSequenceTemplate());
        }



        /// <summary>
        /// 根据指定的键值和模板创建序列
        /// </summary>
        /// <param name="key">序列键值</param>
        /// <param name="template">序列模板</param>
        /// <returns></returns>
        public static SequenceGenerator NewSequence(string key, SequenceTemplate template)
        {
            if (template is ComplexSequenceTemplate)
            {
                //预先分析该组合序列模板中是否存在需要保存序列模板，如果有，则保存，并以引用序列模板代替
                int subPresistSeqCount = 0;
                // subPresistSeqCount numbers the extracted counters across the whole template,
                // nested composites included.
                ComplexSequenceTemplate subtemp = CreateSubSequence(key, template as ComplexSequenceTemplate, ref subPresistSeqCount);

                // Only the rewritten template is stored; its integer counters now live under their
                // own keys.
                new SequenceDAC(null).CreateNewSequence(key, null, subtemp);
            }
            else
            {
                new SequenceDAC(null).CreateNewSequence(key, null, template);
            }
            return GetGenerator(key);
        }


        //遍历模板组合中的每一个元素，如果发现可持续序列模板，则持久化该模板，并以引用序列模板代替
        static ComplexSequenceTemplate CreateSubSequence(string rootKey, ComplexSequenceTemplate template, ref int subPresistSeqCount)
        {
            ComplexSequenceTemplate newtmpl = new ComplexSequenceTemplate();
            foreach (SequenceTemplate subtmpl in template.SubTemplates)
            {
                if (subtmpl is IntSequenceTemplate)
                {
                    subPresistSeqCount = subPresistSeqCount + 1;  //计算可保存项的数量
                    // The counter is saved as its own sequence before the reference to it is
                    // added, so the stored composite holds a "[ref:...]" entry in its place; with
                    // rootKey Order, two counters become Order_sub1 and Order_sub2.
                    string newKey = rootKey + "_sub" + subPresistSeqCount.ToString(); //子序列模板的键值为主序列+_subN，N是子序列编号，从1开始
                    //保存子序列
                    SysSequence.NewSequence(newKey, subtmpl as IntSequenceTemplate);
                    newtmpl.SubTemplates.Add(new ReferenceSequenceTemplate(newKey));
                }
                //对组合型序列模板，递归分析
                else if (subtmpl is ComplexSequenceTemplate)
                {
                    // Nested composites are flattened: their rewritten children are added
                    // directly, and the shared counter keeps the sub-keys unique.
                    ComplexSequenceTemplate subctmpl= CreateSubSequence(rootKey, subtmpl as ComplexSequenceTemplate, ref subPresistSeqCount);
                    newtmpl.SubTemplates.AddRange(subctmpl.SubTemplates);
                }
                else
                {
                    newtmpl.SubTemplates.Add(subtmpl);
                }
            }
            return newtmpl;
        }

        /// <summary>
        /// 判断指定键值的序列是否存在
        /// </summary>
        /// <param name="key">带检查的序列健值</param>
        /// <returns></returns>
        public static bool ExistSequence(string key)
        {
            return new SequenceDAC(null).ExistSequence(key);
        }


        /// <summary>
        /// 获取用于表中列的自增序号
        /// <para>根据当前数据库中表和列的最大值，并根据给定的自增序列名称为列从最大值递增</para>
        /// </summary>
        /// <param name="table">表名称</param>
        /// <param name="column">列名称</param>
        public static string GetNextTableColumnID(string table, string column)
        {
            string key = getKey(table, column);
            // getKey must run first because the ConcurrentDictionary indexer throws for an absent
            // key. Holding that key's lock for the whole transaction keeps two threads in this
            // process from reading the same current value.
            lock (locker[key])
            {
                string val;
                using (DbTransactionEx tran = DACHelper.BeginTransaction())
                {
                    val = _gen(tran, key);
                    tran.Commit();
                }
                return val;
            }
        }
        internal static string GetNextTableColumnID(string connString, EVDANO.DAC.Driver.DbDriver driver, EVDANO.DAC.Dialect.DbDialect dialect, string table, string column)
        {
            string key = getKey(table, column);
            lock (locker[key])
            {
                string val;
                // Same steps as the public overload, but the transaction is opened with the given
                // connection string, driver and dialect.
                using (DbTransactionEx tran = DACHelper.BeginTransaction(connString, driver, dialect))
                {
                    val = _gen(tran, key);
                    tran.Commit();
                }
                return val;
            }
        }

        private static string getKey(string table, string column)
        {
            string key = table + "|" + column;
            // The outer check skips the lock once the object exists; the inner check, under
            // lock(locker), means only one object is ever added per key.
            if (!locker.ContainsKey(key))
            {
                lock (locker)
                {
                    if (!locker.ContainsKey(key))
                    {
                        locker.TryAdd(key, new object());
                    }
                }
            }

            return key;
        }

        static string _gen(DbTransactionEx tran, string key)
        {
            string val;
            var dac = new SequenceDAC(tran);
            
            // With no record, one is created holding "1". An empty current value restarts at "1";
            // otherwise the value is increased by one, so "41" becomes "42". A non-numeric stored
            // value makes Convert.ToInt64 throw.
            var current = dac.GetCurrentValue(key);
            if (current == null)
            {
                val = "1";
                dac.CreateNewSequence(key, val, null);
            }
            else
            {
                var c = current.Current;
                
                if (string.IsNullOrEmpty(c))
                {
                    val = "1";
                }
                else
                {
                    val = (Convert.ToInt64(c) + 1).ToString();
                }
                // The unformatted number is what gets stored, so the next call can still parse it.
                dac.UpdateCurrentValue(key, val);
            }

            //判断是否需要自动填充字符串
            if (current != null && !string.IsNullOrEmpty(current.Format))
            {
                // Format applies only when a record already existed, so a newly created key
                // returns a plain "1"; with Format "{0:D6}", the value 42 comes back as "000042".
                val = string.Format(current.Format, Convert.ToInt64(val));
            }

            return val;
        }

    }
}
