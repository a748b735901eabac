/*
 * Contract for a view that shows one debug message, with docking and visibility settable.
 */
using System.Windows.Forms;

namespace EVDANO.Controls.Win.Debug
{
	/// <summary>
	/// 调试对象显示
	/// </summary>
	internal interface IDebugObjectDisplay
	{
		bool Visible { get; set; }
		DockStyle Dock { get; set; }
		DebugMessage DataSource { get; set; }
	}
}
