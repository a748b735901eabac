/*
 * A ListView that draws its own two-pixel frame over the system border and exposes its position,
 * size, enabled and visible state through IWinControlBase. After the base window procedure handles
 * WM_NCPAINT, the frame is drawn on a window DC: an outer gray ring, then an inner ring in the
 * control's BackColor. Nothing is drawn without a parent or when no DC is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
 

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// ctlListView list控件
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(ListView))]
    public class ctlListView : ListView, IWinControlBase
    {
        /// <summary>
        /// Each IWinControlBase member forwards to the Control property of the same name, so reads
        /// and writes through the interface act on the control itself.
        /// </summary>
        int IWinControlBase.Top
        {
            get { return this.Top; }
            set { this.Top = value; }
        }

        int IWinControlBase.Left
        {
            get { return this.Left; }
            set { this.Left = value; }
        }

        int IWinControlBase.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        int IWinControlBase.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        bool IWinControlBase.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        bool IWinControlBase.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The base call runs first, so the system paints the non-client area, scroll bars
            // included, before the frame is drawn over it.
            base.WndProc(ref m);
            //自定义
            //NC_PAINT 非客户区绘画
            //滚动条，系统自动会加载上的。
            //必须在此事件，重新绘制其他样式，可以参照资料给出的代码。
            if (m.Msg == WindowsAPI.WM_NCPAINT)
            {

                //ListView
                if (Parent == null) return;

                IntPtr hdc = WindowsAPI.GetDCEx(Handle, IntPtr.Zero, 0x413);
                // A zero handle means no DC was obtained, and the frame is skipped for this
                // message.
                if (hdc.ToInt32() == 0) return;

                //暂时取ListView的Rectangle
                Rectangle r = new Rectangle(0, 0, Width, Height);

                Graphics g = Graphics.FromHdc(hdc);

                var ff = Color.FromArgb(208, 208, 208);
                ControlPaint.DrawBorder(g, r, ff, ButtonBorderStyle.Solid);
                // The inner ring, one pixel in, paints the next pixel of the border area with
                // BackColor.
                r.Inflate(-1, -1);
                ControlPaint.DrawBorder(g, r, BackColor, ButtonBorderStyle.Solid);
                // The Graphics is disposed before the DC it draws on is released.
                g.Dispose();
                WindowsAPI.ReleaseDC(m.HWnd, hdc);


            }
        }

        private bool _readonly; 
        [System.ComponentModel.DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return _readonly;
            }
            set
            {
                _readonly = value;
            }
        }

        public ctlListView()
        { 
        }
    }
}
