/*
 * Maps each character of a text to a one-letter code from an embedded table that is loaded on
 * first use. Index 0 of an entry gives the pinyin initial and index 1 the Wubi first key.
 * Characters not in the table are upper-cased instead, so digits and other symbols keep their
 * place in the result.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NE.Common.SpellCode
{
    /// <summary>
    /// 汉字拼音首字母和五笔(86版)首码；码表SpellAndWbCode.txt嵌入程序集，每行：汉字、拼音首字母、五笔首码
    /// </summary>
    public class SpellAndWbCodeTookit
    {
        private static Dictionary<char, string> codes;

        private static Dictionary<char, string> Codes
        {
            get
            {
                if (codes == null)
                {
                    Dictionary<char, string> table = new Dictionary<char, string>();
                    using (Stream stream = typeof(SpellAndWbCodeTookit).Assembly.GetManifestResourceStream("EVDANO.DAC.SpellAndWbCode.txt"))
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Only lines of exactly three characters count: the character and its
                            // two codes. Other lines are skipped, and a repeated character keeps
                            // the entry from its last line.
                            if (line.Length == 3)
                            {
                                table[line[0]] = line.Substring(1);
                            }
                        }
                    }
                    // The table is stored in the field only after it has been read in full.
                    codes = table;
                }
                return codes;
            }
        }

        /// <summary>
        /// 拼音首字母码，如"中国人民"为"ZGRM"
        /// </summary>
        public string GetSpellCode(string text)
        {
            return GetCode(text, 0);
        }

        /// <summary>
        /// 五笔首码，如"中国人民"为"KLWN"
        /// </summary>
        public string GetWBCode(string text)
        {
            return GetCode(text, 1);
        }

        /// <summary>
        /// 码表中的汉字取其码，字母转为大写，其他字符原样保留
        /// </summary>
        private static string GetCode(string text, int index)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                string code;
                // A character missing from the table is upper-cased, so a missing 'a' becomes 'A'
                // and a missing digit stays as it is.
                sb.Append(Codes.TryGetValue(c, out code) ? code[index] : char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }
    }
}
