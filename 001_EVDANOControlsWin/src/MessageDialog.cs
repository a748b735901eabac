/*
 * Static helpers over MessageBox: a plain prompt with an OK button, an error box that shows only
 * the exception's message, and a small modal window that closes itself after two seconds.
 */
using System;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 消息对话框
    /// </summary>
    public class MessageDialog
    {
        public static DialogResult Show(string text)
        {
            return Show(text, "提示", MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }

        public static DialogResult Show(Exception ex)
        {
            return MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 显示一条两秒后自动关闭的消息
        /// </summary>
        public static void ShowAutoCloseDialog(string text)
        {
            using (Form form = new Form())
            using (Timer timer = new Timer())
            {
                form.Text = "提示";
                form.StartPosition = FormStartPosition.CenterScreen;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new System.Drawing.Size(300, 80);
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
                timer.Interval = 2000;
                // The Windows Forms timer ticks on the UI thread while ShowDialog runs its message
                // loop, so closing the form in Tick is what ends ShowDialog; the user can also
                // close it sooner.
                timer.Tick += (s, e) => form.Close();
                timer.Start();
                // Once ShowDialog returns, the using blocks dispose the form and the timer, which
                // stops the timer.
                form.ShowDialog();
            }
        }
    }
}
