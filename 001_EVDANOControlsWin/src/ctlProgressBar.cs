/*
 * A ProgressBar subclass that only adds a toolbox bitmap; its behavior is that of ProgressBar.
 */
using System.Windows.Forms;
 
namespace EVDANO.Controls.Win
{
    [System.Drawing.ToolboxBitmap(typeof(ProgressBar))]
    public class ctlProgressBar : ProgressBar
    {
        public ctlProgressBar()
        {
            
        }
    }
}
