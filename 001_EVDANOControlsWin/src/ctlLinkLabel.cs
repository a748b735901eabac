/*
 * A LinkLabel subclass that adds only a toolbox bitmap and otherwise behaves as LinkLabel.
 */
using System.Windows.Forms; 
 
namespace EVDANO.Controls.Win
{
    [System.Drawing.ToolboxBitmap(typeof(LinkLabel))]
    public class ctlLinkLabel : LinkLabel
    {
        public ctlLinkLabel()
        {
             
        }
 
    }
}
