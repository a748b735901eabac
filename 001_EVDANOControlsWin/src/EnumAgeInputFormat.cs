/*
 * How an age is entered, from years only up to years, months, days and hours.
 */
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 年龄录入格式：Y年、M月、D日、H时
    /// </summary>
    public enum EnumAgeInputFormat
    {
        Y,
        YM,
        YMD,
        YMDH
    }
}
