/*
 * Enumerations shared by the XP-style panel code: a panel's expanded or collapsed state, its
 * drawing phase while expanding or collapsing, identifiers for panel and panel-group properties,
 * and the style choice.
 */
namespace EVDANO.Controls.Win
{
	#region Enumerations
	public enum XPPanelState
	{
		/// <summary>
		/// 展开
		/// </summary>
		Expanded = 0,
		/// <summary>
		/// 折叠
		/// </summary>
		Collapsed
	}

	public enum XPPanelDrawState
	{
		/// <summary>
		/// 正常
		/// </summary>
		Normal = 0,
		/// <summary>
		/// 正在展开过程
		/// </summary>
		Expanding = 1,
		/// <summary>
		/// 正在折叠过程
		/// </summary>
		Collapsing = 2,
		/// <summary>
		/// Internal is the only draw state without a description, and all four values from 0 to 3
		/// are set explicitly.
		/// </summary>
		Internal = 3
	}
	/// <summary>
	/// Property identifiers take implicit values from 0 in order, so inserting one shifts every
	/// later value.
	/// </summary>
	public enum XPPanelProperties
	{
		CaptionProperty, 
		CaptionGradientProperty, 
		CaptionGradientModeProperty, 
		CaptionCornerTypeProperty, 
		GradientOffsetProperty, 
		CaptionUnderlineProperty, 
		HorzAlignmentProperty, 
		VertAlignmentProperty, 
		FontProperty, 
		TextColorsProperty, 
		TextHighlightColorsProperty, 
		CurveRadiusProperty, 
		ImageItemsProperty, 
		ExpandedGlyphsProperty, 
		CollapsedGlyphsProperty, 
		SpacingProperty, 
		FitToImageProperty, 
		PanelStateProperty, 
		IsFixedHeightProperty, 
		PanelGradientProperty, 
		PanelGradientModeProperty, 
		PanelOutlineColorProperty, 
		EnabledProperty, 
		AnimationRateProperty, 
		DisabledOpacityProperty,
		XPPanelStyleProperty,
		PanelHeightProperty
	}
	public enum XPPanelGroupProperties
	{
		BorderMarginProperty,
		PanelSpacingProperty,
		/// <summary>
		/// PanelGradientProperty also appears in XPPanelProperties, but the two enums are separate
		/// types, so the names don't clash.
		/// </summary>
		PanelGradientProperty
	}
	public enum XPPanelStyle
	{
		Custom,
		WindowsXP
	}
	#endregion
}
