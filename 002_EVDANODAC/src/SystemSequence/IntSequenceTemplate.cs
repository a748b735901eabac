/*
 * Integer counter template. ParseString reads a start value, step, recycle flag and optional
 * maximum from text such as "[int:1;2;recycle;9]", and ToString writes them back in the same
 * shape. GenerateText turns the previous value into the next one by adding Step. Past MaxValue the
 * counter either restarts at Start or throws, depending on Recycle.
 */
using System;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 自增性单序列模板
    /// </summary>
    public class IntSequenceTemplate : SequenceTemplate
    {

        private void ParseString(string templateString)
        {
            // Blank input gives the defaults: Start 1, Step 1, no recycling and no maximum.
            if (string.IsNullOrEmpty(templateString) || templateString.Trim() == string.Empty)
            {
                this.Start = 1;
                this.Step = 1;
                this.Recycle = false;
                this.MaxValue = null;
                return;
            }

            // All spaces are removed, the outer brackets and an optional case-insensitive "int:"
            // prefix are stripped, and the fields are split on ';'. Missing fields keep whatever
            // the properties held, so in a new instance "[int:5]" sets Start to 5 and leaves Step
            // at 0.
            string newstring = templateString.Trim().Replace(" ", "");
            newstring = newstring.TrimStart('[').TrimEnd(']');
            string keyword = "int:";
            if (newstring.ToLower().StartsWith(keyword))
            {
                newstring = newstring.Substring(keyword.Length, newstring.Length - keyword.Length);
            }

            string[] ary = newstring.Split(';');


            for (int i = 0; i < ary.Length; i++)
            {
                if (i == 0)
                {
                    long num;
                    // An unparsable start falls back to 1, and an unparsable step falls back to 1
                    // in the same way.
                    if (long.TryParse(ary[i], out num))
                    {
                        this.Start = num;
                    }
                    else
                    {
                        this.Start = 1;
                    }
                }
                else if (i == 1)
                {
                    int num;
                    if (int.TryParse(ary[i], out num))
                    {
                        this.Step = num;
                    }
                    else
                    {
                        this.Step = 1;
                    }
                }
                else if (i == 2)
                {
                    // Only the literal "recycle", in any case, turns recycling on; the "NoRecycle"
                    // written by ToString reads back as false.
                    if (ary[i].ToLower().TrimEnd() == "recycle")
                    {
                        Recycle = true;
                    }
                    else
                        Recycle = false;
                }
                else if (i == 3)
                {
                    long num;
                    // A fourth field that does not parse as a long clears MaxValue; any fields
                    // after the fourth are ignored.
                    if (long.TryParse(ary[3], out num))
                    {
                        this.MaxValue = num;
                    }
                    else
                    {
                        this.MaxValue = null;
                    }
                }
            }

        }


        /// <summary>
        /// 构造自增性单序列模板
        /// </summary>
        /// <param name="templateString">序列模板字符串，示例1：<para>[序列字符串:起始数;步长;是否循环;结束</para><para>结束数字为可选项</para><para>[int:12000000;1;recycle;1]</para></param>
        public IntSequenceTemplate(string templateString)
        {
            ParseString(templateString);
        }

        /// <summary>
        /// 构造自增性单序列模板
        /// </summary>
        public IntSequenceTemplate() : this(null) { }

        /// <summary>
        /// 获得或设置序列起始值
        /// </summary>
        public long Start { get; set; }

        /// <summary>
        /// 获得或设置序列号步长
        /// </summary>
        public int Step { get; set; }

        /// <summary>
        /// 获得或设置序列模板是否可以循环
        /// </summary>
        public bool Recycle { get; set; }

        /// <summary>
        /// 获得或设置序列模板的结束值(最大值)
        /// </summary>
        public long? MaxValue { get; set; }

        /// <summary>
        /// 获取该序列模板的HasCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash covers all four settings, so templates that print alike also hash alike.
            return (GetType().Name + string.Format("_{0}_{1}_{2}_{3}", Start, Step, Recycle ? true : false, MaxValue)).GetHashCode();
        }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ParseString accepts this output: Start 1, Step 2, Recycle and MaxValue 9 print as
            // "[int:1;2;Recycle;9]", and without a maximum the last field is left out.
            return string.Format("[int:{0};{1};{2}{3}]", Start, Step, this.Recycle ? "Recycle" : "NoRecycle", this.MaxValue == null ? "" : ";" + this.MaxValue.Value.ToString());
        }


        /// <summary>
        /// 根据前次序列值生成子序列值
        /// </summary>
        /// <param name="currentvalue"></param>
        /// <returns></returns>
        protected override string GenerateText(object currentvalue)
        {
            // null, DBNull or blank text means there is no previous value, so Start is returned as
            // the first value.
            if (currentvalue != null && currentvalue != DBNull.Value && currentvalue.ToString().Trim() != string.Empty)
            {
                long c;
                // Any value whose text is not a long, such as "A12", throws ArgumentException.
                if (!long.TryParse(currentvalue.ToString(), out c))
                {
                    throw new ArgumentException("传入的类型必须为整型","currentvalue");
                }

                // With Start 1, Step 2 and MaxValue 9, a previous value of 7 gives "9", since 9 is
                // not above the maximum. A previous value of 9 gives 11, which exceeds it, so a
                // recycling template returns "1" and a non-recycling one throws.
                if (this.Recycle)
                {
                    if (c + this.Step > long.MaxValue || (this.MaxValue.HasValue && c + this.Step > this.MaxValue.Value))
                    {
                        return this.Start.ToString();
                    }
                    return (c + this.Step).ToString();
                }
                else
                {
                    if (c + this.Step > long.MaxValue || (this.MaxValue.HasValue && c + this.Step > this.MaxValue.Value))
                    {
                        throw new Exception("序列已达到最大值");
                    }
                    return (c + this.Step).ToString();
                }
            }

            //返回起点值
            return this.Start.ToString();
        }
    }

}
