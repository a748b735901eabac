/*
 * A Windows Forms base class that gives each derived form a shared default icon, a 14-pixel 宋体
 * font and a white background, and can ask for confirmation when the user closes it. The icon is
 * held in a static field and copied in the constructor, so SetFormIcon must run before a form is
 * created to affect it. On each activation the virtual OnFocusForm hook runs first, then
 * CanActiveToolBar is set back to true.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class FormBase : Form
    {
        /// <summary>
        /// 窗体图标
        /// </summary>
        private static Icon FormIcon;

        /// <summary>
        /// 设置窗体的缺省图标
        /// </summary>
        /// <param name="icon"></param>
        public static void SetFormIcon(Icon icon)
        {
            FormIcon = icon;
        }

        private bool _CanActiveToolBar = true;

        public bool CanActiveToolBar
        {
            get { return _CanActiveToolBar; }
            set { _CanActiveToolBar = value; }
        }

        public FormBase()
        {
            this.Font = new Font("宋体", 14f, GraphicsUnit.Pixel);
            this.Activated += new EventHandler(FormBase_Activated);
            this.Icon = FormIcon;
            this.BackColor = Color.White;
            this.FormClosing += FormBase_FormClosing;
        }

        private void FormBase_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user closes or closes with no reason are checked, so closes caused by Windows
            // shutdown, the owner form or the application exiting never prompt.
            if (e.CloseReason == CloseReason.UserClosing
                || e.CloseReason == CloseReason.None)
            {
                // The base message is empty, so no prompt appears unless a derived class overrides
                // FormClosingConfirmMessage with text; answering No cancels the close.
                if (!string.IsNullOrEmpty(this.FormClosingConfirmMessage))
                {
                    if (MessageDialog.Show(this.FormClosingConfirmMessage, "提示", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        protected virtual string FormClosingConfirmMessage
        {
            get
            {
                return "";
            }
        }

        void FormBase_Activated(object sender, EventArgs e)
        {
            OnFocusForm();
            this.CanActiveToolBar = true;
        }

        /// <summary>
        /// 窗口激活时执行
        /// </summary>
        public virtual void OnFocusForm()
        {

        }
    }
}
