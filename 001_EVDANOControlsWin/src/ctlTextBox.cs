/*
 * Extends the Windows Forms text box with three behaviours: a two-ring frame drawn on each
 * WM_NCPAINT message when NativeMethods.IsWindowsXP is true, optional movement of focus to the
 * next control when Enter is released in a single-line box, and a background color that follows
 * the Enabled and ReadOnly state. The frame painting catches and ignores all exceptions, so a
 * failed paint does not propagate out of WndProc. The interface region forwards IWinControlBase
 * members to the inherited properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TextBox))]
    public class ctlTextBox : System.Windows.Forms.TextBox, IWinEditorControl
    {
        /// <summary>
        /// Backs EnterMoveNextControl; it is false by default, so Enter keeps its normal meaning
        /// until a caller turns the option on.
        /// </summary>
        bool _enterMoveNextControl = false;

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            base.WndProc(ref m);

            // The custom frame is drawn only when NativeMethods.IsWindowsXP is true; otherwise the
            // default handling above is all that happens.
            if (!NativeMethods.IsWindowsXP)
                return;

            if (m.Msg == WindowMessages.WM_NCPAINT)
            {
                if (this.Parent == null)
                    return;

                var hdc = WindowsAPI.GetDCEx(this.Handle, System.IntPtr.Zero, 1043);

                // Exceptions from the drawing steps are caught and ignored. The finally block
                // still releases the device context on every path once it has been requested,
                // including the early return for a zero handle.
                try
                {
                    if (hdc.ToInt32() == 0)
                        return;

                    var rect = new Rectangle(0, 0, this.Width, this.Height);
                    var g = Graphics.FromHdc(hdc);

                    Color borderNormal = Color.FromArgb(208, 208, 208);
                    ControlPaint.DrawBorder(g, rect, borderNormal, ButtonBorderStyle.Solid);
                    // Shrinking by one pixel on every side puts the background-colored ring just
                    // inside the gray one, so a 100 by 20 box gets rings at 0,0 to 99,19 and 1,1
                    // to 98,18.
                    rect.Inflate(-1, -1);
                    ControlPaint.DrawBorder(g, rect, this.BackColor, ButtonBorderStyle.Solid);
                    g.Dispose();
                }
                catch
                { }
                finally
                {
                    try
                    {
                        WindowsAPI.ReleaseDC(m.HWnd, hdc);
                    }
                    catch { }
                }

            }
        }

        [DefaultValue(false)]
        public bool EnterMoveNextControl { 
            get => _enterMoveNextControl;
            set => _enterMoveNextControl = value;

        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Acts only on key release, only in a single-line box, and only with the option on, so
            // multiline boxes keep Enter for new lines. SendKeys queues a Tab keystroke, which
            // moves focus along the form's tab order.
            if ( ! this.Multiline && _enterMoveNextControl && e.KeyCode == Keys.Enter)
            {
                System.Windows.Forms.SendKeys.Send("{tab}");
            }
        }

        /// <summary>
        /// Disabled or read-only boxes get the fixed tinted color, and enabled, editable ones get
        /// white. The same rule is repeated in OnReadOnlyChanged because either property can change
        /// the result, and any BackColor set elsewhere is replaced whenever one of them changes.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (this.Enabled == false || this.ReadOnly == true)
                this.BackColor = Color.FromArgb(242, 244, 250);
            else
                this.BackColor = Color.White;
        }
        protected override void OnReadOnlyChanged(EventArgs e)
        {
            base.OnReadOnlyChanged(e);
            if (this.Enabled == false || this.ReadOnly == true)
                this.BackColor = Color.FromArgb(242, 244, 250);
            else
                this.BackColor = Color.White;
        }
        #region implement IWinControlBase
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
