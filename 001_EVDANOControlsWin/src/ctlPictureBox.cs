/*
 * A PictureBox that paints a custom frame after the system handles WM_NCPAINT: a gray outer ring
 * and an inner ring in the control's BackColor. The frame is drawn on a window DC that is released
 * afterwards. Nothing is drawn without a parent or when no DC is returned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
 
namespace EVDANO.Controls.Win
{
    [System.Drawing.ToolboxBitmap(typeof(PictureBox))]
    public class ctlPictureBox : PictureBox
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The base call runs first, so the frame is drawn over the system's own non-client
            // painting.
            base.WndProc(ref m);
            //自定义
            //NC_PAINT 非客户区绘画
            //滚动条，系统自动会加载上的。
            //必须在此事件，重新绘制其他样式，可以参照资料给出的代码。
            if (m.Msg == WindowsAPI.WM_NCPAINT)
            {
                if (Parent == null) return;

                IntPtr hdc = WindowsAPI.GetDCEx(Handle, IntPtr.Zero, 0x413);
                if (hdc.ToInt32() == 0) return;

                Rectangle r = new Rectangle(0, 0, Width, Height);

                Graphics g = Graphics.FromHdc(hdc);
                var ff = Color.FromArgb(208, 208, 208);
                ControlPaint.DrawBorder(g, r, ff, ButtonBorderStyle.Solid);
                r.Inflate(-1, -1);
                ControlPaint.DrawBorder(g, r, this.BackColor, ButtonBorderStyle.Solid);
                g.Dispose();
                WindowsAPI.ReleaseDC(m.HWnd, hdc);
            }
        }
    }
}
