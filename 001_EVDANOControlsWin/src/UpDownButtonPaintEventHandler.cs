/*
 * Delegate for handlers that receive the sender and an UpDownButtonPaintEventArgs.
 */
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    public delegate void UpDownButtonPaintEventHandler(object sender, UpDownButtonPaintEventArgs e);
}
