/*
 * Debug display that shows the string payload of a DebugMessage in a read-only multiline text box
 * with both scroll bars.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDANO.Controls.Win.Debug
{
    /// <summary>
    /// 以只读多行文本框显示消息中的文本
    /// </summary>
    [ToolboxItem(false)]
    internal class ucDebugTextView : UserControl, IDebugObjectDisplay
    {
        private readonly ctlTextBox text = new ctlTextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
        private DebugMessage _data;

        public ucDebugTextView()
        {
            Controls.Add(text);
        }

        public DebugMessage DataSource
        {
            get { return _data; }
            set
            {
                _data = value;
                // If the payload is not a string, the text is set to null, which leaves the box
                // empty.
                text.Text = _data.Obj as string;
            }
        }
    }
}
