/*
 * Left-pads sequence text to a fixed width with a chosen character.
 */
namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 序列文本格式化器：在左侧以指定字符补足到指定长度
    /// </summary>
    public class StringSequenceTextFormatter
    {
        /// <summary>
        /// 构造格式化器
        /// </summary>
        /// <param name="totalWidth">补足后的长度</param>
        /// <param name="paddingChar">补足的字符</param>
        public StringSequenceTextFormatter(int totalWidth, char paddingChar)
        {
            TotalWidth = totalWidth;
            PaddingChar = paddingChar;
        }

        public int TotalWidth { get; private set; }

        public char PaddingChar { get; private set; }

        public string Format(string text)
        {
            // A null text counts as empty. With width 4 and '0', null gives "0000" and "12" gives
            // "0012", while text longer than 4 characters is returned unchanged rather than cut.
            return (text ?? string.Empty).PadLeft(TotalWidth, PaddingChar);
        }
    }
}
