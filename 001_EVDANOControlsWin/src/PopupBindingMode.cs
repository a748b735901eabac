/*
 * Two popup binding modes with explicit values: Value as 0 and ValueAndText as 1.
 */
namespace EVDANO.Controls.Win
{
    using System.Windows.Forms;

    /// <summary>
    /// 设置获取文本的方式，是用控件的ValueMember还是直接获取控件的文本。
    /// </summary>
    public enum PopupBindingMode
    {
        Value = 0,
        ValueAndText = 1
    }
}
