/*
 * A composite age-entry control with up to four digit-only boxes for years, months, days and
 * hours, each followed by a unit label. EditFormat picks which pairs are visible. EditValue joins
 * the visible boxes into a string such as "3Y5M", and its setter splits one back into the boxes
 * through NEAgeEntry.Parse. Key, mouse and focus handlers handle caret movement between boxes,
 * auto-advance and select-all. The control snapshots TotalHours when focus enters and raises
 * EditValueChanged on leave only if that number differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 年龄录入控件：用于输入，及显示年龄信息。可显示年、月、日。
    /// 使用提示：
    /// 在使用本控件时，如果其他控件指向本控件，尽量指向txtYear；因为本控件是复合控件，
    /// 向本控件输入值时，会自动赋到txtYear，且本控件自己会调用 tabyear.focus()，以防止其他控件对tabyear重复调用focus方法。
    /// </summary>
    [Designer(typeof(MyControlDesigner))]
    public partial class ctlAgeInput : UserControl
    {
        /// <summary>
        /// Per-box flag saying the next mouse click should select all text. It is cleared after
        /// that click and set again when the box loses focus, so only the first click after
        /// focusing selects everything.
        /// </summary>
        private Dictionary<TextBox, bool> canSelectCollection = new Dictionary<TextBox, bool>();
        private EnumAgeInputFormat _editFormat = EnumAgeInputFormat.YMD;

        /// <summary>
        /// Designer for the control that allows only horizontal resizing, because SetBoundsCore
        /// fixes the height anyway.
        /// </summary>
        internal class MyControlDesigner : ControlDesigner
        {
            private MyControlDesigner() 
            {
                this.AutoResizeHandles = true;
            }

            /// <summary>
            /// No top or bottom sizing handles, so the height cannot be dragged in the designer.
            /// </summary>
            public override SelectionRules SelectionRules
            {
                get { return (SelectionRules.LeftSizeable | SelectionRules.RightSizeable | SelectionRules.Visible | SelectionRules.Moveable); }
            }
        }
        /// <summary>
        /// The designer leaves sample text in the boxes ("200", "20"). The constructor clears it
        /// after SetupEditFormat so that a new control starts empty. Every box shares the same
        /// handlers, and each handler uses the sender's Name to tell the boxes apart.
        /// </summary>
        public ctlAgeInput()
            : base()
        {
            InitializeComponent();
            SetupEditFormat();
            this.EditValue = null;
            this.txtHour.Text = String.Empty;
            this.txtDay.Text = String.Empty;
            this.txtMonth.Text = String.Empty;
            this.txtYear.Text = String.Empty;
            this.txtHour.KeyPress += new KeyPressEventHandler(txtBox_KeyPress);
            this.txtDay.KeyPress += new KeyPressEventHandler(txtBox_KeyPress);
            this.txtMonth.KeyPress += new KeyPressEventHandler(txtBox_KeyPress);
            this.txtYear.KeyPress += new KeyPressEventHandler(txtBox_KeyPress);
            this.txtHour.TextChanged += new EventHandler(txtBox_TextChanged);
            this.txtDay.TextChanged += new EventHandler(txtBox_TextChanged);
            this.txtMonth.TextChanged += new EventHandler(txtBox_TextChanged);
            this.txtYear.TextChanged += new EventHandler(txtBox_TextChanged);
            this.txtHour.MouseClick += new MouseEventHandler(txtbox_MouseClick);
            this.txtDay.MouseClick += new MouseEventHandler(txtbox_MouseClick);
            this.txtMonth.MouseClick += new MouseEventHandler(txtbox_MouseClick);
            this.txtYear.MouseClick += new MouseEventHandler(txtbox_MouseClick);
            this.txtHour.GotFocus += new EventHandler(txtbox_GotFocus);
            this.txtDay.GotFocus += new EventHandler(txtbox_GotFocus);
            this.txtMonth.GotFocus += new EventHandler(txtbox_GotFocus);
            this.txtYear.GotFocus += new EventHandler(txtbox_GotFocus);
            this.txtHour.LostFocus += new EventHandler(txtbox_LostFocus);
            this.txtDay.LostFocus += new EventHandler(txtbox_LostFocus);
            this.txtMonth.LostFocus += new EventHandler(txtbox_LostFocus);
            this.txtYear.LostFocus += new EventHandler(txtbox_LostFocus);


            this.Enter += new EventHandler(AgeInput_Enter);

            // Every box starts ready to select all on its first click.
            canSelectCollection.Add(this.txtHour, true);
            canSelectCollection.Add(this.txtDay, true);
            canSelectCollection.Add(this.txtMonth, true);
            canSelectCollection.Add(this.txtYear, true);
            this.txtHour.KeyDown += new KeyEventHandler(txtbox_KeyDown);
            this.txtDay.KeyDown += new KeyEventHandler(txtbox_KeyDown);
            this.txtMonth.KeyDown += new KeyEventHandler(txtbox_KeyDown);
            this.txtYear.KeyDown += new KeyEventHandler(txtbox_KeyDown);
            this.GotFocus += new EventHandler(ctlAgeInput_GotFocus);
        }
        /// <summary>
        /// 年龄的EN字符串
        /// </summary>
        [Bindable(true), DefaultValue(null)]
        public string EditValue
        {
            // A box's value is only included if EditFormat allows it. For example, with YM, year
            // "3", month "5" and day "7" give "3Y5M", and the day is dropped. The year is appended
            // in every format. If only hidden boxes hold text, the result is an empty string
            // rather than null.
            get
            {
                // Returns null only when all four boxes are blank after trimming.
                if (this.txtYear.Text.Trim() == String.Empty && this.txtMonth.Text.Trim() == String.Empty
                    && this.txtDay.Text.Trim() == String.Empty && this.txtHour.Text.Trim() == String.Empty)
                {
                    return null;
                }
                
                string s = String.Empty;
                if (this.txtYear.Text != String.Empty)
                {
                    s = s + this.txtYear.Text.Trim() + "Y";
                }
                if (this.txtMonth.Text != String.Empty)
                {
                    if (this.EditFormat == EnumAgeInputFormat.YMD || this.EditFormat == EnumAgeInputFormat.YMDH || this.EditFormat == EnumAgeInputFormat.YM)
                    {
                        s = s + this.txtMonth.Text.Trim() + "M";
                    }
                }
                if (this.txtDay.Text != String.Empty)
                {
                    if (this.EditFormat == EnumAgeInputFormat.YMD || this.EditFormat == EnumAgeInputFormat.YMDH)
                    {
                        s = s + this.txtDay.Text.Trim() + "D";
                    }
                }
                if (this.txtHour.Text != String.Empty)
                {
                    if (this.EditFormat == EnumAgeInputFormat.YMDH)
                    {
                        s = s + this.txtHour.Text.Trim() + "H";
                    }
                }
                return s;
            }
            set
            {
                // Each part that NEAgeEntry.Parse returns as null clears its box, so assigning a
                // value with fewer parts also removes the older parts. The new Text raises
                // TextChanged, but auto-advance there only acts on a focused box.
                NEAgeEntry enEntity = NEAgeEntry.Parse(value);
                if (enEntity.Years != null)
                {
                    this.txtYear.Text = enEntity.Years.Value.ToString();
                }
                else
                {
                    this.txtYear.Text = String.Empty;
                }
                if (enEntity.Months != null)
                {
                    this.txtMonth.Text = enEntity.Months.Value.ToString();
                }
                else
                {
                    this.txtMonth.Text = String.Empty;
                }
                if (enEntity.Days != null)
                {
                    this.txtDay.Text = enEntity.Days.Value.ToString();
                }
                else
                {
                    this.txtDay.Text = String.Empty;
                }
                if (enEntity.Hours != null)
                {
                    this.txtHour.Text = enEntity.Hours.Value.ToString();
                }
                else
                {
                    this.txtHour.Text = String.Empty;
                }
            }
        }
        /// <summary>
        /// 年龄的HOURS数
        /// </summary>
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay), DefaultValue(null)]
        public int? TotalHours
        {
            get
            {
                // Rebuilt from the boxes on every read by parsing the current EditValue, so it
                // follows EditFormat.
                return NEAgeEntry.Parse(this.EditValue).TotalHours;
            }
            set
            {

            }
        }
        /// <summary>
        /// 年龄的Days数
        /// </summary>
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay), DefaultValue(null)]
        public int? TotalDays
        {
            get
            {
                // Rebuilt on every read from the current EditValue, in the same way as TotalHours.
                return NEAgeEntry.Parse(this.EditValue).TotalDays;
            }
            set
            {

            }
        }
        /// <summary>
        /// Arrow keys cross between boxes, but only toward a neighbour that is visible.
        /// </summary>
        private void txtbox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tx = sender as TextBox;
            // Right arrow with the whole text selected (this includes an empty box) either moves
            // to the next visible box or, in the last visible box, is swallowed. The same happens
            // with the caret at the end and nothing selected.
            if (e.KeyData == Keys.Right) //向右键
            {
                // The branches are checked in order. The "swallow" cases come first, for a box
                // whose right neighbour is hidden, so the focus moves below only run when that
                // neighbour is visible.
                if (tx.SelectionLength == tx.Text.Length)
                {
                    if (tx.Name == this.txtHour.Name)
                    {
                        e.Handled = true;
                    }
                    else if (tx.Name == this.txtDay.Name && !this.txtHour.Visible)
                    {
                        e.Handled = true;
                    }
                    else if (tx.Name == this.txtMonth.Name && !this.txtDay.Visible)
                    {
                        e.Handled = true;
                    }
                    else if (tx.Name == this.txtYear.Name && !this.txtMonth.Visible)
                    {
                        e.Handled = true;
                    }
                    else if (tx.Name == this.txtYear.Name && this.txtMonth.Visible)
                    {
                        this.txtMonth.Focus();
                    }
                    else if (tx.Name == this.txtMonth.Name && this.txtDay.Visible)
                    {
                        this.txtDay.Focus();
                    }
                    else if (tx.Name == this.txtDay.Name && this.txtHour.Visible)
                    {
                        this.txtHour.Focus();
                    }
                }
                else if (tx.SelectionLength == 0 && tx.SelectionStart == tx.Text.Length)
                {
                    if (tx.Name == this.txtYear.Name && this.txtMonth.Visible)
                    {
                        this.txtMonth.Focus();
                    }
                    else if (tx.Name == this.txtMonth.Name && this.txtDay.Visible)
                    {
                        this.txtDay.Focus();
                    }
                    else if (tx.Name == this.txtDay.Name && this.txtHour.Visible)
                    {
                        this.txtHour.Focus();
                    }
                }
            }
            else if (e.KeyData == Keys.Left) //向左键
            {
                // Left arrow with the whole year selected is swallowed, since year is the first
                // box. Otherwise, with the whole text selected or the caret at position 0, focus
                // moves to the previous visible box.
                if (tx.Name == this.txtYear.Name && this.txtYear.SelectionLength == this.txtYear.Text.Length)
                {
                    e.Handled = true;
                }
                else if (tx.SelectionLength == tx.Text.Length
                    || (tx.SelectionLength == 0 && tx.SelectionStart == 0))
                {
                    if (tx.Name == this.txtMonth.Name && this.txtYear.Visible)
                    {
                        this.txtYear.Focus();
                    }
                    else if (tx.Name == this.txtDay.Name && this.txtMonth.Visible)
                    {
                        this.txtMonth.Focus();
                    }
                    else if (tx.Name == this.txtHour.Name && this.txtDay.Visible)
                    {
                        this.txtDay.Focus();
                    }
                }
            }
        }

        private void txtbox_LostFocus(object sender, EventArgs e)
        {
            // Re-arms the select-all-on-click behaviour for the next time this box is focused.
            canSelectCollection[sender as TextBox] = true;
        }

        private void AgeInput_Enter(object sender, EventArgs e)
        {
            // Entering the composite control always sends focus to the year box, whichever box was
            // targeted.
            this.txtYear.Focus();
        }

        /// <summary>
        /// Keyboard focus selects everything, so typing replaces the old value.
        /// </summary>
        private void txtbox_GotFocus(object sender, EventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// A mouse click that focuses a box places the caret after GotFocus has already selected
        /// all. This handler selects all again on that first click only. Later clicks position the
        /// caret normally until the box loses focus.
        /// </summary>
        private void txtbox_MouseClick(object sender, MouseEventArgs e)
        {
            TextBox tx = sender as TextBox;
            if (canSelectCollection[tx] && tx.Focused)
            {
                    tx.SelectAll();
                canSelectCollection[tx] = false;
            }
        }
        /// <summary>
        /// 编辑状态下显示的年龄形式；
        /// 有YMD、YM、Y
        /// </summary>
        [DefaultValue(typeof(EnumAgeInputFormat), "YMD")]
        public EnumAgeInputFormat EditFormat
        {
            get
            {
                return _editFormat;
            }
            set
            {
                // Visibility is only recomputed when the format really changes.
                if (_editFormat != value)
                {
                    _editFormat = value;
                    this.SetupEditFormat();
                }
            }
        }
        /// <summary>
        /// Visibility comes from the letters in the enum member's name. For example, YMD becomes
        /// "ymd", which shows year, month and day and hides hour. A box and its label are always
        /// shown or hidden together.
        /// </summary>
        private void SetupEditFormat()
        {
            string s = _editFormat.ToString().ToLower();
            if (s.Contains("y"))
            {
                this.lblYear.Visible = true;
                this.txtYear.Visible = true;
            }
            else
            {
                this.lblYear.Visible = false;
                this.txtYear.Visible = false;
            }
            if (s.Contains("m"))
            {
                this.lblMonth.Visible = true;
                this.txtMonth.Visible = true;
            }
            else
            {
                this.lblMonth.Visible = false;
                this.txtMonth.Visible = false;
            }
            if (s.Contains("d"))
            {
                this.lblDay.Visible = true;
                this.txtDay.Visible = true;
            }
            else
            {
                this.lblDay.Visible = false;
                this.txtDay.Visible = false;
            }
            if (s.Contains("h"))
            {
                this.lblHour.Visible = true;
                this.txtHour.Visible = true;
            }
            else
            {
                this.lblHour.Visible = false;
                this.txtHour.Visible = false;
            }
        }
        /// <summary>
        /// Only numeric characters, Enter and Backspace get through. Every other key is swallowed.
        /// </summary>
        private void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox tx = sender as TextBox;
            if (!Char.IsNumber(e.KeyChar) && e.KeyChar != '\r' && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
            else
            {
                // Enter clears the selection length, leaving the caret in place.
                if (e.KeyChar == '\r')
                {
                    tx.SelectionLength = 0;
                }
            }
        }
        /// <summary>
        /// Auto-advance at each box's MaxLength: 3 for year, 2 for month and day. Hour is last and
        /// never advances. Only the box being typed in advances, so Text set in code, including
        /// through EditValue, leaves the focus where it is.
        /// </summary>
        private void txtBox_TextChanged(object sender, EventArgs e)
        {
            // The thresholds match the designer's MaxLength values. Month and day only advance
            // when they are themselves visible.
            TextBox tb = sender as TextBox;
            if (tb != null && tb.Focused)
            {
                if (tb.Name == this.txtYear.Name && this.txtYear.Text.Length >= 3)
                {
                    this.txtMonth.Focus();
                }
                if (this.txtMonth.Visible && tb.Name == this.txtMonth.Name && this.txtMonth.Text.Length >= 2)
                {
                    this.txtDay.Focus();
                }
                if (this.txtDay.Visible && tb.Name == this.txtDay.Name && this.txtDay.Text.Length >= 2)
                {
                    this.txtHour.Focus();
                }
            }
        }

        /// <summary>
        /// TotalHours at the moment focus entered the control, used by OnLeave to detect a change.
        /// </summary>
        private int? _prevTotalHour;
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Taken after base.OnEnter, which runs the Enter handlers that focus the year box.
            // Reading TotalHours does not depend on focus.
            _prevTotalHour = this.TotalHours;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // The change test compares total hours, not the text. An edit that leaves TotalHours
            // the same under NEAgeEntry's computation does not raise EditValueChanged. Updating
            // the snapshot here stops the event from firing again on the next leave without
            // another change.
            if (_prevTotalHour != this.TotalHours)
            {
                _prevTotalHour = this.TotalHours;
                this.OnEditValueChanged();
            }
        }

        /// <summary>
        /// Raised only from OnLeave, never while typing or when EditValue is set in code.
        /// </summary>
        protected virtual void OnEditValueChanged()
        {
            if (this.EditValueChanged != null)
            {
                this.EditValueChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler EditValueChanged;

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.Invalidate();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Whatever height is requested, the control takes the year box's height. This
            // overrides the designer's 43-pixel height and matches the horizontal-only sizing
            // rules.
            height = this.txtYear.Height;
            base.SetBoundsCore(x, y, width, height, specified);
        }
        /// <summary>
        /// Wired by the designer. It does the same as AgeInput_Enter, which the constructor also
        /// attaches to Enter.
        /// </summary>
        private void ctlAgeInput_Enter(object sender, EventArgs e)
        {
            this.txtYear.Focus();
        }

        /// <summary>
        /// When the user control itself gets focus, for example through Focus() or a Tab stop,
        /// focus is passed straight on to the year box.
        /// </summary>
        private void ctlAgeInput_GotFocus(object sender, EventArgs e)
        {
            this.txtYear.Focus();
        }
    }
}
