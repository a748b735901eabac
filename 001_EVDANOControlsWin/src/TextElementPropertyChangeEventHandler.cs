namespace EVDANO.Controls.Win
{
	/// <summary>
	/// 文本元素属性改变委托
	/// </summary>
	public delegate void TextElementPropertyChangeEventHandler(object sender, TextElementPropertyChangeEventArgs e);
}
