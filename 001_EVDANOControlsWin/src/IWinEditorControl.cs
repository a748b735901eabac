/*
 * Two interfaces expose common WinForms control members: IWinControlBase covers position, size,
 * enabled and visible state, docking, color, font and read-only, and IWinEditorControl adds the
 * EnterMoveNextControl flag.
 */
namespace EVDANO.Controls.Win
{
    using System.Drawing;
    using System.Windows.Forms;
    public interface IWinControlBase
    {
        int Top { get; set; }
        int Left { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        DockStyle Dock { get; set; }
        Color BackColor { get; set; }
        Font Font { get; set; }
        bool ReadOnly { get; set; }
    }
    public interface IWinEditorControl : IWinControlBase
    {
        bool EnterMoveNextControl { get; set; }
    }
}
