/*
 * Panel with the standard Panel toolbox icon and a ReadOnly flag that the panel itself never
 * applies.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(Panel))]
    public class ctlPanel : Panel, IWinControlBase
    {
        /// <summary>
        /// 只读标记，由使用者决定其中控件的只读状态
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly { get; set; }
    }
}
