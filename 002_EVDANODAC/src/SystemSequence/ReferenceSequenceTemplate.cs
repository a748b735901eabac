/*
 * Template piece that names another stored sequence by key instead of producing text itself.
 * SysSequence puts these in place of integer counters inside composite templates, and its
 * "[ref:key]" form is what TemplateDeserializer reads back.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 引用已有序列模板的引用型序列模板
    /// </summary>
    public class ReferenceSequenceTemplate : SequenceTemplate
    {
        /// <summary>
        /// 引用的序列模板的键值
        /// </summary>
        public string ReferenceKey { get; private set; }

        /// <summary>
        /// 构造引用型序列模板
        /// </summary>
        /// <param name="referenceKey">引用的序列模板的键值</param>
        public ReferenceSequenceTemplate(string referenceKey)
        {
            // Blank keys are rejected with ArgumentException.
            if (string.IsNullOrEmpty(referenceKey) || referenceKey.Trim() == string.Empty)
            {
                throw new ArgumentException("引用的键值不能为空");
            }

            // Outer brackets and a case-insensitive "ref:" prefix are removed, so
            // "[REF:Order_sub1]" and "Order_sub1" give the same key.
            string tempvalue = referenceKey.TrimStart('[').TrimEnd(']');
            string keyword = "ref:";
            if (tempvalue.ToLower().StartsWith(keyword))
            {
                tempvalue = tempvalue.Substring(keyword.Length, tempvalue.Length - keyword.Length);
            }

            this.ReferenceKey = tempvalue;
        }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "[ref:" + ReferenceKey + "]";
        }

        /// <summary>
        /// 获取该序列模板的HasCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return (GetType().Name + "_" + ReferenceKey).GetHashCode();
        }

        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected override string GenerateText(object param)
        {
            // This template produces no text of its own; Generate on it, called directly or
            // through a composite, throws NotSupportedException.
            throw new NotSupportedException("引用类型模板不支持直接生成序列");
        }
    }
}
