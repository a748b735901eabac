/*
 * Wraps the Windows Forms tree view to draw the same two-ring frame after each WM_NCPAINT message,
 * and adds a ReadOnly switch that blocks node selection and checking by cancelling the
 * before-events. EnterMoveNextControl is fixed at false, and the IWinControlBase members forward
 * to the inherited position, size, Enabled and Visible properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(System.Windows.Forms.TreeView))]
    public class ctlTreeView : System.Windows.Forms.TreeView
        , IWinEditorControl
    {
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Default painting runs first, then the gray ring and an inner ring in BackColor are
            // drawn over the system border. A missing parent or a zero device context handle skips
            // the drawing.
            base.WndProc(ref m);

            if (m.Msg == WindowMessages.WM_NCPAINT)
            {
                if (this.Parent == null)
                    return;

                IntPtr hdc = WindowsAPI.GetDCEx(this.Handle, System.IntPtr.Zero, 1043);

                if (hdc.ToInt32() == 0)
                    return;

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
        /// A plain stored flag that affects only the two cancel handlers below; it neither disables
        /// the control nor changes its color.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }

        [DefaultValue(false)]
        public bool EnterMoveNextControl { get => false; set { } }


        /// <summary>
        /// Only forwards to the base, so owner drawing behaves as in the standard tree view.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            // Cancel is assigned after the base call has raised the event, so the ReadOnly flag
            // decides the outcome and overwrites any Cancel value a handler set. With ReadOnly
            // true, every selection change is refused.
            e.Cancel = this.ReadOnly;
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCheck(e);
            // The same rule applies to check boxes: when ReadOnly is true, any change to a node's
            // check state is cancelled.
            e.Cancel = this.ReadOnly;
        }

        #region implement IWinControlBase
        /// <summary>
        /// Forwards to the tree view's own Top, so changes made through the interface move the
        /// control itself.
        /// </summary>
        int IWinControlBase.Top { get => this.Top; set => this.Top = value; }

        int IWinControlBase.Left { get => this.Left; set => this.Left = value; }

        int IWinControlBase.Width { get => this.Width; set => this.Width = value; }

        int IWinControlBase.Height { get => this.Height; set => this.Height = value; }

        bool IWinControlBase.Enabled { get => this.Enabled; set => this.Enabled = value; }

        bool IWinControlBase.Visible { get => this.Visible; set => this.Visible = value; }
        #endregion
    }
}
