using System.Drawing;

namespace EVDANO.Controls.Win
{
	/// <summary>
	/// 工具栏按钮参数
	/// </summary>
	public class ToolbarButtonInfo
	{
		/// <summary>
		/// The button type is fixed at construction. It decides which ToolStripItem is built and
		/// whether Text and Image are applied.
		/// </summary>
		public ToolbarButtonInfo(EnumToolbarButtonType btnType)
		{
			ButtonType=btnType;
		}

		/// <summary>
		/// 按钮类型
		/// </summary>
		public EnumToolbarButtonType ButtonType { get;private set; }

		/// <summary>
		/// 图标
		/// </summary>
		public Image Image { get; set; }

		/// <summary>
		/// 按钮文本
		/// </summary>
		public string Text { get;set; }

		/// <summary>
		/// 快捷键
		/// </summary>
		public string Shortcut { get; set; }

		/// <summary>
		/// 命令参数
		/// </summary>
		public string Command { get;set; }
	}
}
