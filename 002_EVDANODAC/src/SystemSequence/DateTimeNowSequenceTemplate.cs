using System;
using System.Collections.Generic;

namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 根据当前系统时间生成的序列模板
    /// </summary>
    public class DateTimeNowSequenceTemplate : SequenceTemplate
    {
        /// <summary>
        /// 时间格式化字符串
        /// </summary>
        public string DateTimeFormat { get; set; }

        /// <summary>
        /// 根据当前系统时间生成的序列模板
        /// <para>默认的日期格式为yyyyMMdd,即年月日</para>
        /// </summary>
        /// <remarks>
        /// 符号 含义 
        ///d 月中的第几天,一位数的日期没有前导零。 
        ///dd 月中的第几天,一位数的日期有一个前导零。 
        ///ddd 周中某天的缩写名。 
        ///dddd 周中某天的完整名。 
        ///h 12 小时制的小时,一位数的小时数没有前导零。 
        ///hh 12 小时制的小时,一位数的小时数有前导零。 
        ///H 24 小时制的小时,一位数的小时数没有前导零。 
        ///HH 24 小时制的小时,一位数的小时数有前导零。 
        ///m 分钟,一位数的分钟数没有前导零。 
        ///mm 分钟,一位数的分钟数有一个前导零。 
        ///M 月份数,一位数的月份数没有前导零。 
        ///MM 月份数,一位数的月份数有一个前导零。 
        ///MMM 月份的缩写名。 
        ///MMMM 月份的完整名。 
        ///s 秒,一位数的秒数没有前导零。 
        ///ss 秒,一位数的秒数有一个前导零。 
        ///t 在 AM/PM 指示符中定义的第一个字符。 
        ///tt 在 AM/PM 指示符中定义的第一个字符后一个空格。 
        ///y 年份,一位数的年份数没有前导零。 
        ///yy 年份,一位数的年份数有一个前导零。 
        ///yyy 年份,至少三位数的年份数, 根据需要出现前导零 
        ///yyyy 年份, 四位数的年份, 根据需要出现前导零 
        /// </remarks>
        public DateTimeNowSequenceTemplate() : this("yyyyMMdd") { }

        /// <summary>
        /// 根据当前系统时间生成的序列模板
        ///  </summary>
        /// <remarks>
        /// 符号 含义 
        ///d 月中的第几天,一位数的日期没有前导零。 
        ///dd 月中的第几天,一位数的日期有一个前导零。 
        ///ddd 周中某天的缩写名。 
        ///dddd 周中某天的完整名。 
        ///h 12 小时制的小时,一位数的小时数没有前导零。 
        ///hh 12 小时制的小时,一位数的小时数有前导零。 
        ///H 24 小时制的小时,一位数的小时数没有前导零。 
        ///HH 24 小时制的小时,一位数的小时数有前导零。 
        ///m 分钟,一位数的分钟数没有前导零。 
        ///mm 分钟,一位数的分钟数有一个前导零。 
        ///M 月份数,一位数的月份数没有前导零。 
        ///MM 月份数,一位数的月份数有一个前导零。 
        ///MMM 月份的缩写名。 
        ///MMMM 月份的完整名。 
        ///s 秒,一位数的秒数没有前导零。 
        ///ss 秒,一位数的秒数有一个前导零。 
        ///t 在 AM/PM 指示符中定义的第一个字符。 
        ///tt 在 AM/PM 指示符中定义的第一个字符后一个空格。 
        ///y 年份,一位数的年份数没有前导零。 
        ///yy 年份,一位数的年份数有一个前导零。 
        ///yyy 年份,至少三位数的年份数, 根据需要出现前导零 
        ///yyyy 年份, 四位数的年份, 根据需要出现前导零 
        /// </remarks>
        /// <param name="templateString">日期格式化模板，改字符串应只包含上述定义的时间格式化符号加其他非格式化支付，例如DateTimeFormat="d月份的序列" 则生成的时间序列可能是"7月份序列"</param>
        public DateTimeNowSequenceTemplate(string templateString)
        {
            // A blank format falls back to yyyyMMdd.
            if (string.IsNullOrEmpty(templateString) || templateString.Trim() == string.Empty)
            {
                DateTimeFormat = "yyyyMMdd";
                return;
            }
            // Accepts either "[now:fmt]" or a bare format. The "now:" prefix is matched
            // case-insensitively, so "[NOW:yyMM]" gives the format "yyMM".
            string temp = templateString.TrimStart('[').TrimEnd(']');
            string keyword = "now:";
            if (temp.ToLower().StartsWith(keyword))
            {
                temp = temp.Substring(keyword.Length, temp.Length - keyword.Length);
            }

            DateTimeFormat = temp;
        }

        /// <summary>
        /// 获取模板的字符表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The output has the "[now:...]" form that the parser reads back.
            return string.Format("[now:{0}]", DateTimeFormat);
        }

        /// <summary>
        /// 获取该序列模板的HasCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return (GetType().Name + "_" + DateTimeFormat).GetHashCode();
        }
    
        /// <summary>
        /// 根据指定的参数生成序列
        /// </summary>
        /// <param name="param">根据自增序列模板生成时，该参数表示当前序列值，数据类型是System.Int64；根据数据绑定模板时，该参数为一个System.Collections.Generic.Dictionary(TKey=string,TValue=object)对象; 当时间型模板生成时，该参数表示指定的时间</param>
        /// <returns></returns>
        protected override string GenerateText(object param)
        {
            // A DateTime param renders that given moment. Any other param, including null, renders
            // the local current time.
            if (param is DateTime)
            {
                return Convert.ToDateTime(param).ToString(this.DateTimeFormat);
            }
            return DateTime.Now.ToString(this.DateTimeFormat);
        }
    }
}
