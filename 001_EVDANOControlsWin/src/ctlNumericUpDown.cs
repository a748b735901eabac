/*
 * A NumericUpDown for data-bound forms. It offers an object Value that maps empty text to null, a
 * back color that marks read-only or disabled state, Enter moving focus to the next control, and a
 * two-pixel gray frame painted over the system border on WM_NCPAINT. ReadOnly and Enabled changes
 * both apply the same color rule. The IWinControlBase members forward to the matching Control
 * properties.
 */
using System;
using System.ComponentModel; 
using System.Drawing; 
using System.Windows.Forms; 
 

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// ctlNumericUpDown数值输入
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(NumericUpDown))]
    public class ctlNumericUpDown : NumericUpDown, IWinEditorControl, IWinControlBase
    {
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

        /// <summary>
        /// TextValue
        /// </summary>
        [Bindable(true)]
        public Object Value
        {
            get
            {
                decimal output;
                // Reads Text, not the base decimal Value, so it reflects what is shown: 12.5 gives
                // 12.5m, while empty or non-numeric text gives null. Parsing uses the current
                // culture.
                if (decimal.TryParse(this.Text, out output))
                {
                    return output;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // null and DBNull both clear the text. Any other value goes through
                // Convert.ToDecimal, which throws for values it cannot convert, such as the string
                // abc.
                if (value == null || value == System.DBNull.Value)
                {
                    this.Text = string.Empty;
                }
                else
                {
                    // The decimal is formatted with the current culture; for example, the integer
                    // 3 becomes the text 3.
                    this.Text = Convert.ToDecimal(value).ToString();
                }
            }
        }

        public new bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                // The color handler runs only when the value actually changes.
                if (base.ReadOnly != value)
                {
                    base.ReadOnly = value;

                    OnReadOnlyChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            // Disabled or read-only gives the light blue background, otherwise white.
            // OnEnabledChanged applies the same rule, so the color is right whichever of the two
            // changed last.
            if (this.Enabled == false || this.ReadOnly == true)
            {
               this.BackColor= Color.FromArgb(227, 239, 255);
            }
            else
            { 
              this.BackColor= Color.White;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (this.Enabled == false || this.ReadOnly == true)
            {
               this.BackColor= Color.FromArgb(227, 239, 255);
            }
            else
            { 
              this.BackColor= Color.White;
            }
        }


        /// <summary>
        /// Defaults to true, so Enter moves focus unless this is turned off.
        /// </summary>
        private bool _enterMoveNextControl = true;

        /// <summary>
        /// 回车键输入 移到下一输入框
        /// </summary>
        public bool EnterMoveNextControl
        {
            get
            {
                return _enterMoveNextControl;
            }
            set { _enterMoveNextControl = value; }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
           
            // Sending Tab hands the move to the form's normal tab order; it happens on key
            // release, after the Enter press has been processed.
            if (_enterMoveNextControl && e.KeyCode == Keys.Enter)
            {
                SendKeys.Send("{tab}"); 
            }

          
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The same frame drawing as ctlListView, except that both rings are gray, which gives
            // a two-pixel gray border.
            base.WndProc(ref m); 

            //自定义
            //NC_PAINT 非客户区绘画
            //滚动条，系统自动会加载上的。
            //必须在此事件，重新绘制其他样式，可以参照资料给出的代码。
            if (m.Msg == WindowsAPI.WM_NCPAINT)
            {
                 
                //NumericUpDown
                if (Parent == null) return;




                IntPtr hdc = WindowsAPI.GetDCEx(Handle, IntPtr.Zero, 0x413);
                if (hdc.ToInt32() == 0) return;

                Rectangle r = new Rectangle(0, 0, Width, Height);

                Graphics g = Graphics.FromHdc(hdc);
                var ff = Color.FromArgb(208, 208, 208);
                ControlPaint.DrawBorder(g, r, ff, ButtonBorderStyle.Solid);

                r.Inflate(-1, -1);
                ControlPaint.DrawBorder(g, r, ff, ButtonBorderStyle.Solid);
                g.Dispose();
                WindowsAPI.ReleaseDC(m.HWnd, hdc);

            }
        }
    }
}
