namespace EVDANO.Controls.Win
{
	#region Enumerations
	/// <summary>
	/// Identifies which text element property changed when raising a property change.
	/// </summary>
	public enum TextElementProperty
	{
		/// <summary>
		/// 字体属性
		/// </summary>
		FontProperty,
		/// <summary>
		/// 字体颜色属性
		/// </summary>
		TextColorProperty,
		/// <summary>
		/// 文本框背景颜色属性
		/// </summary>
		BackColorProperty,
		/// <summary>
		/// 水平对齐方式属性
		/// </summary>
		HorizontalAlignmentProperty,
		/// <summary>
		/// 垂直对齐方式属性
		/// </summary>
		VerticalAlignmentProperty,
		/// <summary>
		/// 空间调整属性
		/// </summary>
		SpacingAdjustmentProperty,
		/// <summary>
		/// 图片设置属性
		/// </summary>
		ImageSetProperty,
		/// <summary>
		/// 图片属性
		/// </summary>
		ImageProperty,
		/// <summary>
		/// 文本属性
		/// </summary>
		TextProperty,
		/// <summary>
		/// 前缀属性
		/// </summary>
		PrefixProperty,
		/// <summary>
		/// Covers settings not listed above; keep existing values stable.
		/// </summary>
		IndentProperty,
		StyleProperty,
		VisibleProperty,
		OtherProperty
	}
	#endregion
}
