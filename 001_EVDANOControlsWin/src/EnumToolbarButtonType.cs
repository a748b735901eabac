/*
 * Names the kinds of toolbar item a button definition can produce, from buttons to progress bars.
 */
namespace EVDANO.Controls.Win
{
    using System.Windows.Forms;

    /// <summary>
    /// 工具条按钮的样式
    /// </summary>
    public enum EnumToolbarButtonType
	{
		Button       ,
		Label        ,
		SplitButton  ,
		DropDownButton,
		Separator    ,
		ComboBox     ,
		TextBox      ,
		ProgressBar ,  
	}
}
