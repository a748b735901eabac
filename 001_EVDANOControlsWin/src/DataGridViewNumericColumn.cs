/*
 * Text box column whose cells hold decimal values; the default cell style right-aligns every cell.
 */
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 数值列：单元格值为数值，右对齐
    /// </summary>
    public class DataGridViewNumericColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewNumericColumn()
        {
            ValueType = typeof(decimal);
            DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }
    }
}
