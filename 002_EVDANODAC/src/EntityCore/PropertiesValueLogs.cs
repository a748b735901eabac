/*
 * Records, per property name, a time-stamped list of the values that property was given.
 * AddValueChangedLog creates the list for a name on first use and appends an entry holding the
 * value and the local time. PropertyValueLogEntry and PropertyValueLogList are the entry and list
 * types.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.EntityCore
{
    [Serializable]
    public class PropertiesValueLogs : Dictionary<string,PropertyValueLogList>
    {
        public PropertiesValueLogs()
        {
        }

        private object padlock = new object();

        /// <summary>
        /// 添加属性值变化的日志
        /// </summary>
        /// <param name="strPropertyName">属性名</param>
        /// <param name="value">值</param>
        /// <param name="logStackFrame">输出栈帧, (废弃)</param>
        public void AddValueChangedLog(string strPropertyName, object value, bool logStackFrame) {
            //如果属性名还没有创建，则创建之
            if (!this.ContainsKey(strPropertyName)) {
                // The key is checked again inside the lock, so two callers racing on a new name
                // add it only once; appending to the list afterwards happens outside the lock.
                lock (padlock) {
                    if (!this.ContainsKey(strPropertyName)) { 
                        this.Add(strPropertyName, new PropertyValueLogList());
                    }
                }
            }

            //创建日志项
            PropertyValueLogEntry log = new PropertyValueLogEntry();
            log.Value = value;
            log.LogTime = DateTime.Now;

            //添加到对应属性的日志列表
            this[strPropertyName].Add(log);
        }

        /// <summary>
        /// 查找属性值日志中是否存在相应的属性
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public bool ExistProperty(string propName) {
            // Compares keys with ordinal string equality, giving the same answer as ContainsKey
            // with the dictionary's default comparer.
            foreach (var key in this.Keys) {
                if (propName == key) { 
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 属性值日志项
    /// </summary>
    [Serializable]
    public class PropertyValueLogEntry
    {
        /// <summary>
        /// 属性值
        /// </summary>
        public object Value {
            get;
            set;
        }

        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTime LogTime {
            get;
            set;
        }

        /// <summary>
        /// 字符串序列
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // For a value of 42 this gives "42 (" followed by the log time and ")".
            return string.Format("{0} ({1})", Value, LogTime);
        }
    }


    /// <summary>
    /// 属性值变化Log的列表
    /// </summary>
    [Serializable]
    public class PropertyValueLogList : List<PropertyValueLogEntry> {
        public PropertyValueLogList() { 
        }
    }
}
