/*
 * Wraps the Windows Forms rich text box so that, after the default handling of each WM_NCPAINT
 * message, it redraws its frame as a one-pixel gray line with a one-pixel ring of its own
 * background color just inside it. It also exposes its position, size and state flags through
 * IWinControlBase and reports EnterMoveNextControl as always false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(System.Windows.Forms.RichTextBox))]
    public class ctlRichTextBox : System.Windows.Forms.RichTextBox, IWinEditorControl
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Default handling runs first so the custom frame is drawn over the system border and
            // is not painted over by it.
            base.WndProc(ref m);

            if (m.Msg == WindowMessages.WM_NCPAINT)
            {
                if (this.Parent == null)
                    return;

                // Painting outside the client area needs a window device context; a zero handle
                // means none was obtained, and nothing is drawn.
                IntPtr hdc = WindowsAPI.GetDCEx(this.Handle, System.IntPtr.Zero, 1043);

                if (hdc.ToInt32() == 0)
                    return;

                // For a 120 by 24 control, the gray ring covers pixels 0,0 to 119,23, and after
                // shrinking by one on each side the inner ring covers 1,1 to 118,22.
                var rect = new Rectangle(0, 0, this.Width, this.Height);
                var g = Graphics.FromHdc(hdc);

                Color borderNormal = Color.FromArgb(208, 208, 208);
                ControlPaint.DrawBorder(g, rect, borderNormal, ButtonBorderStyle.Solid);
                rect.Inflate(-1, -1);
                ControlPaint.DrawBorder(g, rect, this.BackColor, ButtonBorderStyle.Solid);
                g.Dispose();
                WindowsAPI.ReleaseDC(m.HWnd, hdc);
            }
        }

        /// <summary>
        /// The getter always returns false and assignments are discarded, so Enter is never turned
        /// into focus movement here.
        /// </summary>
        public bool EnterMoveNextControl { get => false; set { } }

        #region implement IWinControlBase
        /// <summary>
        /// These explicit interface members forward to the control's own properties, so setting
        /// them through the interface moves, resizes or toggles the actual control.
        /// </summary>
        int IWinControlBase.Top { get => this.Top; set => this.Top = value; }

        int IWinControlBase.Left { get => this.Left; set => this.Left = value; }

        int IWinControlBase.Width { get => this.Width; set => this.Width = value; }

        int IWinControlBase.Height { get => this.Height; set => this.Height = value; }

        bool IWinControlBase.Enabled { get => this.Enabled; set => this.Enabled = value; }

        bool IWinControlBase.Visible { get => this.Visible; set => this.Visible = value; }

        bool IWinControlBase.ReadOnly { get => this.ReadOnly; set => this.ReadOnly = value; }
        #endregion
    }
}
