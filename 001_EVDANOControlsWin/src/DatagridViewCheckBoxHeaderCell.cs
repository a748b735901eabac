/*
 * Column header cell that draws a centered check box on top of the normal header. Each mouse click
 * flips a private checked flag and reports the column name and the new state through
 * OnCheckBoxClicked. Paint works out the box position again on every call, and a click invalidates
 * the cell so the next Paint shows the new state.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 表头复选框点击委托
    /// </summary>
    public delegate void CheckBoxClickedHandler(string colName, bool state);

    /// <summary>
    /// 绘制复选框的列头单元格，点击时切换状态
    /// </summary>
    public class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private Rectangle checkBoxBounds;
        private bool isChecked;

        public event CheckBoxClickedHandler OnCheckBoxClicked;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);
            // The 13-pixel box is centered in the cell; for a 100 by 24 cell at the origin it
            // lands at (43, 5).
            checkBoxBounds = new Rectangle(cellBounds.X + (cellBounds.Width - 13) / 2, cellBounds.Y + (cellBounds.Height - 13) / 2, 13, 13);
            ControlPaint.DrawCheckBox(graphics, checkBoxBounds, isChecked ? ButtonState.Checked : ButtonState.Normal);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // A click anywhere on the header cell toggles the state; the bounds found in Paint are
            // used only for drawing.
            isChecked = !isChecked;
            if (OnCheckBoxClicked != null)
            {
                OnCheckBoxClicked(OwningColumn.Name, isChecked);
            }
            if (DataGridView != null)
            {
                DataGridView.InvalidateCell(this);
            }
            base.OnMouseClick(e);
        }
    }
}
