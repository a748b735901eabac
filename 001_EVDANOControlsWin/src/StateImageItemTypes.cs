/*
 * Members take values 0 to 3 in order: Normal, Highlight, Pressed, Disabled.
 */
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 按钮小图标所有状态枚举类
    /// </summary>
    public enum StateImageItemTypes
	{
		Normal,
		Highlight,
		Pressed,
		Disabled
	}
}
