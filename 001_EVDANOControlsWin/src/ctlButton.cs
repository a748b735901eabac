/*
 * A Windows Forms button that can show a seconds countdown in its caption and exposes its
 * position, size and state through IWinControlBase. BeginCountdown stores the current caption and
 * the starting count in the Tag of a one-second timer, then ticks once at once. Each tick appends
 * the remaining count to the stored caption. At zero, or on StopCountdown, the caption is restored
 * and the timer disposed, but only the zero path raises EndCountdown.
 */
namespace EVDANO.Controls.Win
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [ToolboxBitmap(typeof(Button))]
    public class ctlButton : Button, IWinControlBase
    {
        /// <summary>
        /// Backing value for ReadOnly; it starts false to match that property's DefaultValue
        /// attribute.
        /// </summary>
        private bool _readonly = false;

        #region ======constructors======
        /// <summary>
        /// Class cotruction
        /// </summary>
        public ctlButton()
        {
            this.MouseEnter += new EventHandler(this.ctlButton_MouseEnter);
            this.MouseLeave += new EventHandler(this.ctlButton_MouseLeave);
            this.MouseDown += new MouseEventHandler(this.ctlButton_MouseDown);
            this.MouseUp += new MouseEventHandler(this.ctlButton_MouseUp);
        }

        #region ======mouse event======
        private void ctlButton_MouseUp(object sender, MouseEventArgs e)
        {
        }

        private void ctlButton_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void ctlButton_MouseLeave(object sender, EventArgs e)
        {
        }


        private void ctlButton_MouseEnter(object sender, EventArgs e)
        {
        }
        #endregion

        #endregion

        #region ======properties======

        [DefaultValue(false)]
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

        #endregion

        #region ======Count down======

        /// <summary>
        /// Set by BeginCountdown and set back to null when a countdown ends or stops; its Tag is a
        /// list with the original caption at index 0 and the remaining seconds, boxed as int, at
        /// index 1.
        /// </summary>
        private Timer timerCountdown;
        /// <summary>
        /// Stays true while a countdown runs, so a second BeginCountdown call in that time does
        /// nothing.
        /// </summary>
        private bool onCountdown = false;
        /// <summary>
        /// Begin Countdown
        /// </summary>
        /// <param name="second">Countdown second</param>
        public void BeginCountdown(int second)
        {
            if (!onCountdown)
            {
                onCountdown = true;
                timerCountdown = new Timer();
                List<object> tag = new List<object>();
                tag.Add(this.Text);
                tag.Add(second);
                timerCountdown.Tick += new EventHandler(t_Tick);
                // One tick per second; a Windows Forms timer raises Tick on the UI thread.
                timerCountdown.Interval = 1000;
                timerCountdown.Tag = tag;
                timerCountdown.Start();
                // The direct call shows the first count without waiting a second. Example: with
                // caption "Send" and 3, the button shows Send(3) now, then Send(2) and Send(1),
                // and the tick at three seconds restores "Send" and raises EndCountdown. With 0
                // the countdown ends before this method returns, and a negative start never
                // reaches zero.
                t_Tick(timerCountdown, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stop Countdown
        /// </summary>
        public void StopCountdown()
        {
            // Restores the saved caption and disposes the timer without raising EndCountdown; with
            // no countdown running it only clears the flag.
            onCountdown = false;
            if (timerCountdown != null)
            {
                lock (timerCountdown)
                {
                    List<object> tag = timerCountdown.Tag as List<object>;
                    string oriText = tag[0].ToString();
                    int second = (int)tag[1];
                    this.Text = oriText;
                    timerCountdown.Stop();
                    timerCountdown.Dispose();
                    timerCountdown = null;
                }
            }
        }

        private void t_Tick(object sender, EventArgs e)
        {
            // Once a stop or the zero path has released the timer, a tick changes nothing.
            if (timerCountdown == null)
            {
                return;
            }
            List<object> tag = timerCountdown.Tag as List<object>;
            string oriText = tag[0].ToString();
            int second = (int)tag[1];
            try
            {
                if (second == 0 && onCountdown == true)
                {
                    this.Text = oriText;
                    timerCountdown.Stop();
                    timerCountdown.Dispose();
                    timerCountdown = null;
                    onCountdown = false;
                    // Both fields are cleared before the event fires, so a handler can start a new
                    // countdown.
                    if (EndCountdown != null)
                    {
                        EndCountdown(this, EventArgs.Empty);
                    }
                }
                else
                {
                    this.Text = oriText + "(" + second.ToString() + ")";
                    // The decremented count goes back into the Tag list, and the next tick reads
                    // it from there.
                    second--;
                    tag[1] = second;
                }

            }
            catch
            {
                // If the timer is still held, the original caption is restored and the countdown
                // ended before the exception is rethrown.
                if (timerCountdown != null)
                {
                    this.Text = oriText;
                    timerCountdown.Stop();
                    timerCountdown.Dispose();
                    timerCountdown = null;
                    onCountdown = false;
                }
                throw;
            }
        }

        /// <summary>
        /// End Countdown Event
        /// </summary>
        public event EventHandler EndCountdown;

        #endregion

        #region ======IWinControl method======
        /// <summary>
        /// Each IWinControlBase member reads and writes the matching base Control property, so
        /// callers using the interface see the same values.
        /// </summary>
        int IWinControlBase.Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        int IWinControlBase.Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        int IWinControlBase.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        int IWinControlBase.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        bool IWinControlBase.Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        bool IWinControlBase.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        #endregion
    }
}
