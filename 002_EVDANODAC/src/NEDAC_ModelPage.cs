/*
 * Paging window whose row numbers start at 1, derived from the page number and page size.
 */
namespace EVDANO.DAC
{
    /// <summary>
    /// 分页信息，行号从1开始
    /// </summary>
    internal class NEDAC_ModelPage
    {
        public int page_number { get; set; }

        public int page_size { get; set; }

        public long total_count { get; set; }

        /// <summary>
        /// 本页第一行的行号
        /// </summary>
        public long start_index
        {
            // The cast comes before the multiplication, so the product is computed as long rather
            // than int; page 3 of size 20 gives rows 41 to 60.
            get { return (long)(page_number - 1) * page_size + 1; }
        }

        /// <summary>
        /// 本页最后一行的行号
        /// </summary>
        public long end_index
        {
            get { return (long)page_number * page_size; }
        }
    }
}
