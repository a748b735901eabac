/*
 * Template piece that stands for a named value: GenerateText looks the name up in BingdingValues
 * and falls back to the "{name}" placeholder when nothing matches.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 数据绑定值的单序列模板
    /// </summary>
    public class DataBindSequenceTemplate : SequenceTemplate
    {
        /// <summary>
        /// 绑定的名称
        /// </summary>
        public string BindingName { get; private set; }


        /// <summary>
        /// 构造数据绑定值的单序列模板
        /// </summary>
        /// <param name="bindingName">绑定的名称</param>
        public DataBindSequenceTemplate(string bindingName)
        {
            // Null, empty or whitespace-only names are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(bindingName) || bindingName.Trim() == string.Empty)
            {
                throw new ArgumentNullException("绑定名称不能为空");
            }

            {
                // After trimming, square brackets are stripped and then curly ones, so "[{Dept}]"
                // and "{Dept}" both give Dept.
                string tempName = bindingName.TrimStart().TrimEnd();

                //去掉前后括号
                tempName = tempName.TrimStart('[').TrimEnd(']');
                tempName = tempName.TrimStart('{').TrimEnd('}');

                BindingName = tempName;
            }

            // The list starts empty, so GenerateText returns the placeholder until values are
            // added.
            BingdingValues = new List<SequenceBindingValue>();
        }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "{" + BindingName + "}";
        }

        /// <summary>
        /// 获取该序列模板的HasCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash combines the type name with BindingName, so two bindings with the same name
            // hash alike.
            return (GetType().Name + "_" + BindingName).GetHashCode();
        }

        /// <summary>
        /// 序列绑定值列表
        /// </summary>
        public List<SequenceBindingValue> BingdingValues { get; set; }

        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected override string GenerateText(object param)
        {
            // param is not used. The first entry whose name equals BindingName ignoring case
            // (compared via ToLower) supplies the text, so binding Dept matches a value named
            // DEPT. A null list or no match returns ToString(), the "{Dept}" placeholder.
            if (BingdingValues != null)
            {
                foreach (SequenceBindingValue value in BingdingValues)
                {
                    if (BindingName.ToLower() == value.BindingName.ToLower())
                    {
                        return value.Value.ToString();
                    }
                }
                return this.ToString();
            }

            return this.ToString();
        }
    }
}
