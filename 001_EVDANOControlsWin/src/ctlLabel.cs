/*
 * A Label subclass that only adds a toolbox bitmap; it behaves exactly as Label.
 */
using System.Windows.Forms;
 
namespace EVDANO.Controls.Win 
{
    [System.Drawing.ToolboxBitmap(typeof(Label))]
    public class ctlLabel : Label
    {
        public ctlLabel()
        {

        }
    }
}
