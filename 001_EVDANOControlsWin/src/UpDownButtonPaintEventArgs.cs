namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 上下按钮绘制事件参数
    /// </summary>
    public class UpDownButtonPaintEventArgs : System.EventArgs
    {
    }
}
