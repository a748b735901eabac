// ReSharper disable once CheckNamespace
namespace EVDANO.Controls.Win
{
	/// <summary>
	/// PanelPropertyChangeHandler delegate
	/// </summary>
	public delegate void PanelPropertyChangeHandler(XPPanel xpPanel, XPPanelPropertyChangeEventArgs e);
}
