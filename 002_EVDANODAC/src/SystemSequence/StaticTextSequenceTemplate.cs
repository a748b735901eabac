using System;
using System.Collections.Generic;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 静态字符式序列模板
    /// 
    /// </summary>
    public class StaticTextSequenceTemplate : SequenceTemplate
    {
        /// <summary>
        /// 给定的字符串模板
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// 构造式序列模板
        /// </summary>
        /// <param name="text">字符串模板</param>
        public StaticTextSequenceTemplate(string text)
        {
            // Null text is allowed. It is returned as is and param is not used.
            this.Text = text;
        }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected override string GenerateText(object param)
        {
            return Text;
        }
    }
}
