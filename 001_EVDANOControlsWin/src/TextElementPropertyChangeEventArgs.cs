using System;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 文本元素属性改变事件参数
    /// </summary>
    public class TextElementPropertyChangeEventArgs : EventArgs
    {
    }
}
