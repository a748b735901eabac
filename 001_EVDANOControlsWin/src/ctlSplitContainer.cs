/*
 * SplitContainer subclass that shows the standard SplitContainer toolbox icon.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    [ToolboxBitmap(typeof(SplitContainer))]
    public class ctlSplitContainer : SplitContainer
    {
    }
}
