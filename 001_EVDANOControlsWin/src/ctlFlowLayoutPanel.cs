/*
 * FlowLayoutPanel subclass that shows the standard FlowLayoutPanel toolbox icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(FlowLayoutPanel))]
    public class ctlFlowLayoutPanel : FlowLayoutPanel
    {
    }
}
