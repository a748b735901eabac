/*
 * Panel that stacks its children from top to bottom in Controls order, at the left padding,
 * ItemSpacing pixels apart.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 自上而下排列子控件，控件之间间隔ItemSpacing像素
    /// </summary>
    public class ItemLayoutPanel : Panel
    {
        private int itemSpacing = 4;

        public int ItemSpacing
        {
            get { return itemSpacing; }
            // Lays the children out again at once, so a new spacing shows without waiting for
            // another layout event.
            set { itemSpacing = value; PerformLayout(); }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int height = Padding.Vertical;
            foreach (Control c in Controls)
            {
                // Spacing is added after every child, the last one included: with no padding, two
                // 20-pixel children and a spacing of 4 give 48.
                height += c.Height + itemSpacing;
            }
            return new Size(Width, height);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            int y = Padding.Top;
            foreach (Control c in Controls)
            {
                c.Location = new Point(Padding.Left, y);
                y += c.Height + itemSpacing;
            }
        }
    }
}
