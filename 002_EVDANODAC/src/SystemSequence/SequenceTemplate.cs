/*
 * Base of every sequence template. Subclasses supply ToString, which is the template's text form,
 * and GenerateText, which produces a raw value from a parameter whose meaning depends on the
 * subclass. Generate is the public entry point and applies the optional Formatter to
 * GenerateText's result. The + operators combine templates and static strings into a
 * ComplexSequenceTemplate, and they never add a composite operand as a child; its children are
 * copied instead.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 序列模板
    /// 
    /// </summary>
    public abstract class SequenceTemplate
    {
        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public abstract override string ToString();

        
        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected abstract string GenerateText(object param);


        /// <summary>
        /// 获取或设置序列文本格式化器
        /// </summary>
        public StringSequenceTextFormatter Formatter { get; set; }

        /// <summary>
        /// 构造序列模板
        /// </summary>
        protected SequenceTemplate()
        {
            
        }

        /// <summary>
        /// 运算符重载；两个子序列模板拼接成组合序列模板
        /// </summary>
        /// <param name="seq1">子序列模板1</param>
        /// <param name="seq2">子序列模板2</param>
        /// <returns></returns>
        public static ComplexSequenceTemplate operator+(SequenceTemplate seq1,SequenceTemplate seq2)
        {
          
            // When the left operand is a composite it is changed in place and returned, so a + b
            // alters a; a composite right operand contributes its children rather than itself.
            if (seq1 is ComplexSequenceTemplate)
            {
                if(seq2 is ComplexSequenceTemplate)
                {
                    foreach (SequenceTemplate s in (seq2 as ComplexSequenceTemplate).SubTemplates)
                    {
                        (seq1 as ComplexSequenceTemplate).SubTemplates.Add(s);
                    }
                }
                else
                (seq1 as ComplexSequenceTemplate).SubTemplates.Add(seq2);

                return seq1 as ComplexSequenceTemplate;
            }

            // When only the right operand is a composite, its children are copied into a new
            // composite after seq1, and seq2 itself is left unchanged.
            if (seq2 is ComplexSequenceTemplate)
            {
                ComplexSequenceTemplate temp = new ComplexSequenceTemplate();
                temp.SubTemplates.Add(seq1);

                foreach (SequenceTemplate s in (seq2 as ComplexSequenceTemplate).SubTemplates)
                {
                    temp.SubTemplates.Add(s);
                }
                return temp;
            }

            // The collection initializer calls Add on the list created by the constructor, so the
            // private SubTemplates setter is not needed here.
            return new ComplexSequenceTemplate() { SubTemplates = { seq1, seq2} };
        }


        /// <summary>
        /// 运算符重载；在当前子序列模板后附解增加静态文本字符串
        /// </summary>
        /// <param name="seq1">子序列模板</param>
        /// <param name="text">静态文本</param>
        /// <returns></returns>
        public static ComplexSequenceTemplate operator +(SequenceTemplate seq1, string text)
        {
            // A composite seq1 again gets the text appended in place and is itself returned.
            if (seq1 is ComplexSequenceTemplate)
            {
                (seq1 as ComplexSequenceTemplate).SubTemplates.Add(new StaticTextSequenceTemplate(text));
                return seq1 as ComplexSequenceTemplate;
            }

            return new ComplexSequenceTemplate() { SubTemplates = { seq1, new StaticTextSequenceTemplate(text) } };
        }


        /// <summary>
        /// 运算符重载；在当前子序列模板前附加静态文本字符串
        /// </summary>
        /// <param name="text">静态文本</param>
        /// <param name="seq1">子序列模板</param>
        /// <returns></returns>
        public static ComplexSequenceTemplate operator +(string text, SequenceTemplate seq1)
        {
            // Text placed before a template always yields a new composite whose first child is the
            // static text.
            ComplexSequenceTemplate temp = new ComplexSequenceTemplate();
            temp.SubTemplates.Add(new StaticTextSequenceTemplate(text));

            if (seq1 is ComplexSequenceTemplate)
            {
                foreach (SequenceTemplate s in (seq1 as ComplexSequenceTemplate).SubTemplates)
                {
                    temp.SubTemplates.Add(s);
                }
            }
            else
                temp.SubTemplates.Add(seq1);

            return temp;
        }

        

        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <param name="originValue">原始生成的序列字符，及生成的序列字符未经过任何格式化操作</param>
        /// <returns></returns>
        public string Generate(object param, out string originValue)
        {
            // originValue keeps the text before formatting; with no Formatter, the returned value
            // and originValue are the same string.
            var newtext = GenerateText(param);
            originValue = newtext;
            if (Formatter != null)
            {
                newtext = Formatter.Format(newtext);
            }
            return newtext;
        }
    }
}
