/*
 * GroupBox subclass that shows the standard GroupBox toolbox icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(GroupBox))]
    public class ctlGroupBox : GroupBox
    {
    }
}
