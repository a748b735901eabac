/*
 * Holds an age as optional years, months, days and hours, and converts it to and from text. An
 * entry can be built by parsing text, by working back from a birth date, or from separate parts.
 * Text parsing maps Chinese unit words to the letters Y, M, D and H, splits on those letters and
 * fills only the parts that are present. Comparison, equality and hashing reduce the parts to
 * totals with a fixed 365-day year and 30-day month, so entries with different parts can be equal.
 * The constructor and setters are private, so every instance comes from a Parse overload and never
 * changes afterwards.
 */
using System;
using System.Text.RegularExpressions;
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 年龄类
    /// </summary>
    internal class NEAgeEntry
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        private NEAgeEntry() { }
        #region 运算符重载
        /// <summary>
        /// 运算符重载
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public static bool operator <(NEAgeEntry left, NEAgeEntry right)
        {
            // Orders by TotalDays, which counts years (365 days), months (30 days) and days, then
            // breaks ties on TotalHours. If either side has no values, TotalDays is null, the
            // lifted comparisons are false, and so is the result.
            if (left.TotalDays < right.TotalDays)
                return true;
            else if (left.TotalDays > right.TotalDays)
                return false;
            else if (left.TotalHours < right.TotalHours)
                return true;
            return false;
        }
        /// <summary>
        /// Mirrors operator &lt; with the tests reversed: TotalDays first, then TotalHours on a
        /// tie. Two entries with no values compare false both ways.
        /// </summary>
        public static bool operator >(NEAgeEntry left, NEAgeEntry right)
        {
            if (left.TotalDays > right.TotalDays)
                return true;
            else if (left.TotalDays < right.TotalDays)
                return false;
            else if (left.TotalHours > right.TotalHours)
                return true;
            return false;
        }
        /// <summary>
        /// Delegates to Equals, so two entries are equal when their TotalHours match, not their
        /// fields: 1Y and 365D are equal at 8760 hours each. Null equals only null.
        /// </summary>
        public static bool operator ==(NEAgeEntry left, NEAgeEntry right)
        {
            return object.Equals(left, right);
        }
        /// <summary>
        /// Plain negation of the Equals-based test, so it shares the TotalHours rule.
        /// </summary>
        public static bool operator !=(NEAgeEntry left, NEAgeEntry right)
        {
            return !object.Equals(left, right);
        }
        /// <summary>
        /// Compares TotalHours with another entry; an entry with no values equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            // `as` gives null for any other type, and such objects never compare equal.
            NEAgeEntry other = obj as NEAgeEntry;
            return !object.ReferenceEquals(other, null) && (object.ReferenceEquals(this, other) || this.TotalHours.HasValue && this.TotalHours == other.TotalHours);
        }
        /// <summary>
        /// Hashes the text of TotalHours, so entries that Equals treats as equal (1Y and 365D, both
        /// 8760 hours) hash alike. An entry with no values falls back to the identity hash, which
        /// matches Equals making it equal only to itself.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.TotalHours.HasValue)
            {
                return (TotalHours.ToString() + "H").GetHashCode();
            }
            else
            {
                return base.GetHashCode();
            }
        }
        #endregion
        #region parse
        /// <summary>
        /// 转换字符串为年龄
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static NEAgeEntry Parse(string str)
        {
            // Null, empty or whitespace input gives an entry with no values. Its TotalDays,
            // TotalHours and string forms are then null.
            if (string.IsNullOrEmpty(str) || str.Trim().Length == 0)
                return new NEAgeEntry();
            // The two-character words 个月 and 小时 must be replaced before the single characters 月
            // and 时; otherwise a stray 个 or 小 would be left behind. For example, "3岁2个月" becomes
            // "3Y2M".
            str = str.ToUpper().Replace('年', 'Y').Replace('岁', 'Y').Replace("个月", "M").Replace('月', 'M').Replace('日', 'D').Replace('天', 'D').Replace("小时", "H").Replace('时', 'H');
            // Counts each letter by how much shorter the string gets without it. Any repeated
            // unit, as in "1Y2Y", makes the whole input give an empty entry.
            if (str.Length - str.Replace("Y", "").Length > 1 || str.Length - str.Replace("M", "").Length > 1 || str.Length - str.Replace("D", "").Length > 1 || str.Length - str.Replace("H", "").Length > 1)
                return new NEAgeEntry();
            decimal day = 0;
            // A bare number becomes whole years, truncated: "3" gives 3Y and "2.5" gives 2Y. A
            // value beyond the Int32 range finds no unit below and gives an empty entry.
            if (decimal.TryParse(str, out day) && Math.Abs(day) <= int.MaxValue)
            {
                return NEAgeEntry.Parse((int)day, null, null, null);
            }
            // The capturing group keeps the letters as separate items, so "3Y2M" splits into "3",
            // "Y", "2", "M", "" with numbers and letters alternating.
            string[] strTemp = Regex.Split(str, @"(Y|D|M|H)");
            string[] strTemp2 = new string[strTemp.Length];
            int i = 0;
            // Joins each number with the letter after it, giving "3Y" and "2M". A trailing number
            // with no unit is dropped: "3Y5" yields only 3Y. Unused slots stay null and are
            // skipped below.
            for (int j = 0; j < strTemp.Length; j += 2)
            {
                if (j + 1 < strTemp.Length)
                {
                    strTemp2[i] = strTemp[j] + strTemp[j + 1];
                    i++;
                }
            }
            string year = null, month = null, ri = null, hour = null;
            foreach (string s in strTemp2)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                // Each piece holds exactly one letter, so it lands in the matching part. The
                // earlier duplicate check means each part is filled at most once.
                if (s.Contains("Y") && year == null)
                {
                    year = s.Replace("Y", "");
                }
                else if (s.Contains("M") && month == null)
                {
                    month = s.Replace("M", "");
                }
                else if (s.Contains("D") && ri == null)
                {
                    ri = s.Replace("D", "");
                }
                else if (s.Contains("H") && hour == null)
                {
                    hour = s.Replace("H", "");
                }
            }
            int? iy = null, im = null, id = null, ih = null;
            int itemp = 0;
            // int.TryParse fails on a missing part, on decimals such as "2.5Y", and on leftover
            // text. That part then stays null; if every part fails, the entry has no values.
            if (int.TryParse(year, out itemp))
            {
                iy = itemp;
            }
            if (int.TryParse(month, out itemp))
            {
                im = itemp;
            }
            if (int.TryParse(ri, out itemp))
            {
                id = itemp;
            }
            if (int.TryParse(hour, out itemp))
            {
                ih = itemp;
            }
            return NEAgeEntry.Parse(iy, im, id, ih);
        }
        /// <summary>
        /// 将出生日期转换为年龄类
        /// </summary>
        /// <param name="dateBorn">出生日期</param>
        /// <returns></returns>
        public static NEAgeEntry Parse(DateTime dateBorn)
        {
            // Measures against the local current time. A birth date in the future returns an empty
            // entry.
            NEAgeEntry age = new NEAgeEntry();
            DateTime dateNow = DateTime.Now;
            TimeSpan ts = dateNow - dateBorn;
            if (ts.TotalSeconds < 0)
            {
                return age;
            }
            // Subtracts each calendar field on its own, then fixes negative fields with the
            // borrows below.
            int year = dateNow.Year - dateBorn.Year;
            int month = dateNow.Month - dateBorn.Month;
            int day = dateNow.Day - dateBorn.Day;
            int hour = dateNow.Hour - dateBorn.Hour;
            int minute = dateNow.Minute - dateBorn.Minute;
            int second = dateNow.Second - dateBorn.Second;
            // Each borrow runs once, smaller unit first, so a borrow that pushes the next unit
            // below zero is repaid by that unit's own borrow. Born on the 20th and now on the 5th
            // of the same month a year later gives year 0, month 11.
            if (second < 0)
            {
                minute--;
                second += 60;
            }
            if (minute < 0)
            {
                hour--;
                minute += 60;
            }
            if (hour < 0)
            {
                day--;
                hour += 24;
            }
            if (day < 0)
            {
                month--;
                // A borrowed month always adds 30 days, whatever the real length of the month.
                day += 30;
            }
            if (month < 0)
            {
                year--;
                month += 12;
            }
            // Years is always set. Days are kept only when years are 0, and hours only when years
            // and months are both 0. Born 40 days ago gives roughly 0 years, 1 month and 10 days
            // with no hours; born 5 years ago gives years only.
            age.Years = year;
            // Months are kept only under 3 years.
            if (month >= 0 && year < 3)
            {
                age.Months = month;
            }
            if (year == 0 && month == 0)
            {
                if (day >= 0)
                {
                    age.Days = day;
                }
                if (hour >= 0)
                {
                    age.Hours = hour;
                }
            }
            else if (year == 0 && month != 0)
            {
                if (day >= 0)
                {
                    age.Days = day;
                }
            }
            return age;
        }
        /// <summary>
        /// 转换日期类
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        /// <param name="hour">时</param>
        /// <returns></returns>
        public static NEAgeEntry Parse(int? year, int? month, int? day, int? hour)
        {
            // Stores the values as given, with no range check or carrying, so 14 months stays 14
            // months and null parts stay null.
            NEAgeEntry age = new NEAgeEntry();
            age.Years = year;
            age.Months = month;
            age.Days = day;
            age.Hours = hour;
            return age;
        }
        /// <summary>
        /// 转换日期类
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        /// <returns></returns>
        public static NEAgeEntry Parse(int? year, int? month, int? day)
        {
            // Same as the four-part overload with hours left null.
            return NEAgeEntry.Parse(year, month, day, null);
        }
        #endregion parse
        #region 属性
        /// <summary>
        /// 年
        /// </summary>
        public int? Years { get; private set; }
        /// <summary>
        /// 月
        /// </summary>
        public int? Months { get; private set; }
        /// <summary>
        /// 日
        /// </summary>
        public int? Days { get; private set; }
        /// <summary>
        /// 日数
        /// </summary>
        public int? TotalDays
        {
            get
            {
                if (!Years.HasValue && !Months.HasValue && !Days.HasValue && !Hours.HasValue)
                    return null;

                int days = 0;
                // Hours do not count here, so 1Y2M5D6H gives 365 + 60 + 5 = 430.
                if (Years.HasValue)
                    days += Years.Value * 365;
                if (Months.HasValue)
                    days += Months.Value * 30;
                if (Days.HasValue)
                    days += Days.Value;
                return days;
            }
        }
        /// <summary>
        /// 小时
        /// </summary>
        public int? Hours { get; private set; }
        /// <summary>
        /// 小时数
        /// </summary>
        public int? TotalHours
        {
            get
            {
                if (!Years.HasValue && !Months.HasValue && !Days.HasValue && !Hours.HasValue)
                    return null;

                // Counts every part, so 1Y2M5D6H gives 8760 + 1440 + 120 + 6 = 10326 hours.
                int hours = 0;
                if (Years.HasValue)
                    hours += Years.Value * 365 * 24;
                if (Months.HasValue)
                    hours += Months.Value * 30 * 24;
                if (Days.HasValue)
                    hours += Days.Value * 24;
                if (Hours.HasValue)
                    hours += Hours.Value;
                return hours;
            }
        }
        #endregion 属性
        #region override
        /// <summary>
        /// 默认转换
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Same text as ToHourString, so an entry with no values prints as null.
            return ToHourString();
        }
        #endregion override        
        #region Hour
        /// <summary>
        /// 转换为xxYxxMxxDxxH
        /// </summary>
        /// <returns></returns>
        public string ToHourString()
        {
            // Null only when no part has a value. Otherwise missing parts print as 0, so years 3
            // alone gives "3Y0M0D0H".
            if (!Years.HasValue && !Months.HasValue && !Days.HasValue && !Hours.HasValue)
                return null;
            return string.Format("{0}Y{1}M{2}D{3}H",
                !Years.HasValue ? 0 : Years,
                !Months.HasValue ? 0 : Months,
                !Days.HasValue ? 0 : Days,
                !Hours.HasValue ? 0 : Hours);
        }
        /// <summary>
        /// 转换为xxYxxMxxD
        /// </summary>
        /// <returns></returns>
        public string ToDayString()
        {
            // The empty test still looks at Hours, so an entry with only hours gives "0Y0M0D"
            // rather than null.
            if (!Years.HasValue && !Months.HasValue && !Days.HasValue && !Hours.HasValue)
                return null;
            return string.Format("{0}Y{1}M{2}D",
                !Years.HasValue ? 0 : Years,
                !Months.HasValue ? 0 : Months,
                !Days.HasValue ? 0 : Days);
        }
        /// <summary>
        /// 格式化年龄
        /// </summary>
        /// <param name="format">格式化语法说明：Y-年，M-月，D-日，H-时，
        /// 连续字母的个数为最少位数，不足时左补0，无值时输出0，其他字符原样输出</param>
        /// <returns></returns>
        public string ToString(string format)
        {
            if (string.IsNullOrEmpty(format))
                return ToString();
            // Runs of letters are kept as separate items, and each run's length is the minimum
            // width. With years 5, "YYY岁" gives "005岁"; a value wider than its run is written in
            // full. Only upper-case letters act as fields, and lower-case ones are copied as text.
            string[] strTemp = Regex.Split(format, @"(Y+|M+|D+|H+)");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string s in strTemp)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                if (s.Contains("Y"))
                {
                    if (!Years.HasValue)
                    {
                        // A missing part prints as zeros as wide as its run.
                        sb.Append("".PadLeft(s.Length, '0'));
                    }
                    else
                    {
                        if (Years.ToString().Length > s.Length)
                            sb.Append(this.Years);
                        else
                            sb.Append(Years.ToString().PadLeft(s.Length, '0'));
                    }
                }
                else if (s.Contains("M"))
                {
                    if (!Months.HasValue)
                    {
                        sb.Append("".PadLeft(s.Length, '0'));
                    }
                    else
                    {
                        if (Months.ToString().Length > s.Length)
                            sb.Append(this.Months);
                        else
                            sb.Append(Months.ToString().PadLeft(s.Length, '0'));
                    }
                }
                else if (s.Contains("D"))
                {
                    if (!Days.HasValue)
                    {
                        sb.Append("".PadLeft(s.Length, '0'));
                    }
                    else
                    {
                        if (Days.ToString().Length > s.Length)
                            sb.Append(this.Days);
                        else
                            sb.Append(Days.ToString().PadLeft(s.Length, '0'));
                    }
                }
                else if (s.Contains("H"))
                {
                    if (!Hours.HasValue)
                    {
                        sb.Append("".PadLeft(s.Length, '0'));
                    }
                    else
                    {
                        if (Hours.ToString().Length > s.Length)
                            sb.Append(this.Hours);
                        else
                            sb.Append(Hours.ToString().PadLeft(s.Length, '0'));
                    }
                }
                else
                {
                    sb.Append(s);
                }
            }
            return sb.ToString();
        }
        #endregion
        #region 天
        /// <summary>
        /// 转换为xxYxxMxxDxxH
        /// </summary>
        /// <returns></returns>
        public string ToShortString()
        {
            // Same as ToShortHourString.
            return ToShortHourString();
        }
        /// <summary>
        /// 转换为xxYxxMxxDxxH
        /// </summary>
        /// <returns></returns>
        public string ToShortHourString()
        {
            if (!Years.HasValue && !Months.HasValue && !Days.HasValue && !Hours.HasValue)
                return null;
            // A lifted == with a null part is false, so this test catches only an entry whose four
            // parts are all 0. Years 0 with the other parts null gets past it and returns an empty
            // string.
            if (Years == 0 && Months == 0 && Days == 0 && Hours == 0)
                return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Zero and missing parts are left out, so 1Y0M5D gives "1Y5D".
            if (Years.HasValue && Years != 0)
            {
                sb.Append(string.Format("{0}Y", this.Years));
            }
            if (Months.HasValue && Months != 0)
            {
                sb.Append(string.Format("{0}M", this.Months));
            }
            if (Days.HasValue && Days != 0)
            {
                sb.Append(string.Format("{0}D", this.Days));
            }
            if (Hours.HasValue && Hours != 0)
            {
                sb.Append(string.Format("{0}H", this.Hours));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 转换为xxYxxMxxD
        /// </summary>
        /// <returns></returns>
        public string ToShortDayString()
        {
            // Hours are ignored here, so an entry with only hours returns null.
            if (!Years.HasValue && !Months.HasValue && !Days.HasValue)
                return null;
            if (Years == 0 && Months == 0 && Days == 0)
                return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (Years.HasValue && Years != 0)
            {
                sb.Append(string.Format("{0}Y", this.Years));
            }
            if (Months.HasValue && Months != 0)
            {
                sb.Append(string.Format("{0}M", this.Months));
            }
            if (Days.HasValue && Days != 0)
            {
                sb.Append(string.Format("{0}D", this.Days));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 格式化年龄
        /// </summary>
        /// <param name="format">格式化语法说明：Y-年，M-月，D-日，H-时，
        /// 连续字母的个数为最少位数，不足时左补0，无值或为0时不输出，其他字符原样输出</param>
        /// <returns></returns>
        public string ToShortString(string format)
        {
            if (string.IsNullOrEmpty(format))
                return ToShortString();
            // Splits the format the same way as ToString(format), but zero and missing parts print
            // nothing while the text around them stays. With years 2 and months 0, "Y岁M月" gives
            // "2岁月".
            string[] strTemp = Regex.Split(format, @"(Y+|M+|D+|H+)");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (string s in strTemp)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                if (s.Contains("Y"))
                {
                    if (this.Years.HasValue)
                    {
                        if (this.Years.Value != 0)
                        {
                            if (Years.ToString().Length > s.Length)
                                sb.Append(this.Years);
                            else
                                sb.Append(Years.ToString().PadLeft(s.Length, '0'));
                        }
                    }
                }
                else if (s.Contains("M"))
                {
                    if (this.Months.HasValue)
                    {
                        if (this.Months.Value != 0)
                        {
                            if (Months.ToString().Length > s.Length)
                                sb.Append(this.Months);
                            else
                                sb.Append(Months.ToString().PadLeft(s.Length, '0'));
                        }
                    }
                }
                else if (s.Contains("D"))
                {
                    if (this.Days.HasValue)
                    {
                        if (this.Days.Value != 0)
                        {
                            if (Days.ToString().Length > s.Length)
                                sb.Append(this.Days);
                            else
                                sb.Append(Days.ToString().PadLeft(s.Length, '0'));
                        }
                    }
                }
                else if (s.Contains("H"))
                {
                    if (this.Hours.HasValue)
                    {
                        if (this.Hours.Value != 0)
                        {
                            if (Hours.ToString().Length > s.Length)
                                sb.Append(this.Hours);
                            else
                                sb.Append(Hours.ToString().PadLeft(s.Length, '0'));
                        }
                    }
                }
                else
                {
                    sb.Append(s);
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
