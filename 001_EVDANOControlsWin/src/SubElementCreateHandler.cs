using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
	/// <summary>
	/// SubElement控件创建向导
	/// </summary>
	public delegate Control SubElementCreateHandler();
}
