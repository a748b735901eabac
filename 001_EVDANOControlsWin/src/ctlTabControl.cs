/*
 * Tab control that paints each tab header itself: white for the selected tab, pale blue-grey for
 * the others, with the caption centered in black.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 选项卡控件；DrawMode为OwnerDrawFixed时自己绘制标签标题
    /// </summary>
    [ToolboxBitmap(typeof(TabControl))]
    public class ctlTabControl : TabControl
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            using (Brush back = new SolidBrush(e.Index == SelectedIndex ? Color.White : Color.FromArgb(242, 244, 250)))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            // Uses the control's own Font, not the font in the draw arguments.
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
