/*
 * Captioned group panels and a scrolling container that stacks them. XPPanel paints a 25-pixel
 * caption bar, either a gradient with optional rounded top corners or a flat system-colored bar,
 * and reserves that height as top padding so child controls sit below it. XPPanelGroup gives every
 * child its width minus the margins and stacks the children 8 pixels apart. It stacks them again
 * when any child changes size, and sets the scroll range to the stacked height over a vertical
 * gradient background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 标题栏圆角的位置
    /// </summary>
    [Flags]
    public enum CornerType
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        Top = TopLeft | TopRight
    }

    /// <summary>
    /// XPPanel属性改变事件参数
    /// </summary>
    public class XPPanelPropertyChangeEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 带标题栏的分组面板，内容在标题栏下方
    /// </summary>
    public class XPPanel : Panel
    {
        private const int CaptionHeight = 25;
        private const int Radius = 6;
        private string caption;

        public XPPanel()
        {
            // Double-buffered user painting avoids flicker, and ResizeRedraw repaints the whole
            // caption when the size changes.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.FromArgb(214, 223, 247);
            // The top padding equals the caption height, so docked children start below the bar.
            Padding = new Padding(1, CaptionHeight, 1, 1);
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return caption; }
            set { caption = value; Invalidate(); }
        }

        [DefaultValue(XPPanelStyle.Custom)]
        public XPPanelStyle XPPanelStyle { get; set; }

        [DefaultValue(CornerType.None)]
        public CornerType CaptionCornerType { get; set; }

        /// <summary>
        /// 自动大小时高度为标题栏加内容的高度
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int height = Padding.Vertical;
            foreach (Control c in Controls)
            {
                // Auto-sized children report their preferred height for the panel's width. With
                // padding of 25 plus 1, children of 40 and 60 pixels give 126.
                height += c.AutoSize ? c.GetPreferredSize(new Size(Width, 0)).Height : c.Height;
            }
            return new Size(Width, height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bar = new Rectangle(0, 0, Width - 1, CaptionHeight - 1);
            if (XPPanelStyle == XPPanelStyle.WindowsXP)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (GraphicsPath path = CaptionPath(bar))
                using (Brush brush = new LinearGradientBrush(bar, Color.White, Color.FromArgb(199, 211, 247), LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillPath(brush, path);
                }
            }
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, bar);
            }
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                // The text starts 8 pixels in, is centered vertically in the bar, and ends in an
                // ellipsis when it is too long.
                TextRenderer.DrawText(e.Graphics, caption, bold, new Rectangle(8, 0, Width - 16, CaptionHeight),
                    Color.FromArgb(33, 93, 198), TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        private GraphicsPath CaptionPath(Rectangle r)
        {
            GraphicsPath path = new GraphicsPath();
            int d = Radius * 2;
            // A zero-length line stands in for a square corner so the outline still passes through
            // that point. Segments are added clockwise from the top left, and CloseFigure joins
            // the bottom edge back to the start.
            if ((CaptionCornerType & CornerType.TopLeft) != 0) path.AddArc(r.X, r.Y, d, d, 180, 90); else path.AddLine(r.X, r.Y, r.X, r.Y);
            if ((CaptionCornerType & CornerType.TopRight) != 0) path.AddArc(r.Right - d, r.Y, d, d, 270, 90); else path.AddLine(r.Right, r.Y, r.Right, r.Y);
            path.AddLine(r.Right, r.Bottom, r.X, r.Bottom);
            path.CloseFigure();
            return path;
        }
    }

    /// <summary>
    /// 渐变色的起止颜色
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class GradientColor
    {
        public Color Start { get; set; }

        public Color End { get; set; }
    }

    /// <summary>
    /// 可滚动的XPPanel容器，面板自上而下排列，宽度与容器相同
    /// </summary>
    public class XPPanelGroup : Panel, ISupportInitialize
    {
        private const int Spacing = 8;

        public XPPanelGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            // Default gradient; Start and End are changed in place because the property has no
            // public setter.
            PanelGradient = new GradientColor { Start = Color.FromArgb(123, 162, 231), End = Color.FromArgb(99, 117, 214) };
        }

        /// <summary>
        /// 背景渐变色
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GradientColor PanelGradient { get; private set; }

        public void BeginInit()
        {
            // Layout is suspended between BeginInit and EndInit, so the designer can add all
            // panels and get a single layout pass at the end.
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // A change in any child's size, such as a panel growing, stacks all the children
            // again.
            e.Control.SizeChanged += (s, a) => PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // AutoScrollPosition is zero or negative, so scrolling moves the stack up: when
            // scrolled by 100, the first child sits at -92.
            int y = Spacing + AutoScrollPosition.Y;
            int width = ClientSize.Width - Spacing * 2;
            foreach (Control c in Controls)
            {
                // With a client width of 200, children of 50 and 30 pixels get width 184 and tops
                // at 8 and 66, and the scroll height becomes 104.
                int height = c.AutoSize ? c.GetPreferredSize(new Size(width, 0)).Height : c.Height;
                c.SetBounds(Spacing + AutoScrollPosition.X, y, width, height);
                y += height + Spacing;
            }
            // Subtracting the scroll offset gives the content height whatever the scroll position;
            // a width of 0 means no horizontal scrolling.
            AutoScrollMinSize = new Size(0, y - AutoScrollPosition.Y);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0)
            {
                // A gradient brush cannot be built on an empty rectangle, so painting stops when
                // the control has no area.
                return;
            }
            using (Brush brush = new LinearGradientBrush(ClientRectangle, PanelGradient.Start, PanelGradient.End, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
