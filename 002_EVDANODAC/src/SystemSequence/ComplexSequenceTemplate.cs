/*
 * Composite sequence template that holds an ordered list of child templates, writes them as one
 * template string, and generates text by joining the outputs of its children. Children are added
 * through SubTemplates directly or by the + operators on SequenceTemplate.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 组合型序列模板
    /// 
    /// </summary>
    public class ComplexSequenceTemplate : SequenceTemplate
    {
        /// <summary>
        /// 构造函数
        /// 
        /// </summary>
        /// <param name="templateString"></param>
        public ComplexSequenceTemplate(string templateString)
        {
            // Only the child list is set up here; the children are added afterwards.
            SubTemplates = new List<SequenceTemplate>();
        }

        /// <summary>
        /// 构造函数
        /// 
        /// </summary>
        public ComplexSequenceTemplate():this(null)
        {
            
        }

        /// <summary>
        /// 限制的子序列模板
        /// </summary>
        public List<SequenceTemplate> SubTemplates { get; private set; }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Static text is written as it is; any other child is wrapped in brackets unless its
            // text is already bracketed, so a binding "{Dept}" becomes "[{Dept}]" while
            // "[int:1;1;NoRecycle]" stays unchanged.
            StringBuilder sb = new StringBuilder();
            foreach (SequenceTemplate t in this.SubTemplates)
            {
                if (t is StaticTextSequenceTemplate)
                {
                    sb.Append(t.ToString());
                }
                else
                {
                    string str=t.ToString();
                    if (str.StartsWith("[") && str.EndsWith("]"))
                    {
                        sb.Append(t.ToString()); 
                    }
                    else
                        sb.Append("[" + t.ToString() + "]");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected override string GenerateText(object param)
        {
            // Every child receives the same param and its formatted text is appended in order;
            // each child's unformatted originValue is discarded. A ReferenceSequenceTemplate child
            // makes this throw NotSupportedException.
            StringBuilder sb = new StringBuilder();
            foreach (SequenceTemplate t in this.SubTemplates)
            {
                string originvalue;
                sb.Append(t.Generate(param, out originvalue));
            }
            return sb.ToString();
        }

       
    }
}
