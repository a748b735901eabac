/*
 * Text box with a small "..." button docked inside its right edge; clicking the button calls the
 * virtual OnButtonClick, which subclasses override.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 右侧带一个小按钮的文本框，点击按钮调用OnButtonClick
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class ctlButtonTextBox : ctlTextBox
    {
        private readonly Button button = new Button();

        public ctlButtonTextBox()
        {
            button.Text = "...";
            button.Width = 22;
            button.Dock = DockStyle.Right;
            button.Cursor = Cursors.Default;
            // Tab skips the button and it keeps the arrow cursor, so focus and typing stay with
            // the text box.
            button.TabStop = false;
            button.Click += (s, e) => OnButtonClick();
            Controls.Add(button);
        }

        /// <summary>
        /// 按钮被点击
        /// </summary>
        protected virtual void OnButtonClick()
        {
        }
    }
}
