/*
 * Builds a ToolStrip whose items carry a ToolbarButtonInfo in Tag, and turns item clicks and
 * keyboard shortcuts into one ButtonClick event that carries a command string. The create, insert
 * and add methods all pass through GenerateButton. On its first call with a form available,
 * GenerateButton finds the outermost form, turns on its KeyPreview and hooks its KeyDown. Key
 * presses are matched against each item's Shortcut and fire that item's click, which ts_Click and
 * OnButtonClick turn into the command. Items without a ToolbarButtonInfo Tag, such as separators,
 * are invisible to the lookups.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

using EVDANO.Controls.Win.Toolbar;
using System.Windows.Forms.Design;

namespace EVDANO.Controls.Win
{
	/// <summary>
	/// 工具栏控件
	/// </summary>
	[ToolboxBitmap(typeof(ToolStrip))]
	public class ctlToolbar : ToolStrip
	{
		/// <summary>
		/// Kept by LoadButtonsTemplate so SetButtonStyle can restyle the buttons later; until a
		/// template is loaded, SetButtonStyle does nothing.
		/// </summary>
		private ToolbarButtonsTemplate _template;
		/// <summary>
		/// 工具栏所在的窗体，用于设置快捷键的响应
		/// </summary>
		Form parentForm;

		/// <summary>
		/// 作为表单容器的窗体对象
		/// </summary>
		FormBase toolbarContrinerFrm;

		/// <summary>
		/// 作为字典容器的容器对象
		/// </summary>
		EVDANO.Controls.Win.FormContainer toolbarDicfrmContainer;


		public ctlToolbar()
		{
			BackColor = System.Drawing.Color.FromArgb(227, 239, 200);
			// 初始化一些参数
			AutoSize = false;
			// The 32x32 image size and the fixed height of 39 go together, since AutoSize is off
			// and the strip will not grow to fit image-above-text items.
			this.ImageScalingSize = new System.Drawing.Size(32, 32);
			Height = 39;
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}

		/// <summary>
		/// 根据工具栏模板名称设置工具栏按钮样式
		/// </summary>
		/// <param name="styleName">工具栏模板名称</param>
		public void SetButtonStyle(string styleName)
		{
			if (_template != null)
				_template.SetButtonStyle(styleName);
		}

		/// <summary>
		/// 加载按扭设置模板
		/// </summary>
		public void LoadButtonsTemplate(ToolbarButtonsTemplate template)
		{
			// Skipped in the designer, so at design time the template builds no buttons and no
			// template is stored.
			if (!DesignMode)
			{
				_template = template;
				// 设置按钮
				template.SetupButtons(this);
			}
		}

		/// <summary>
		/// Walks up through each form's Parent to the outermost form, remembering the first
		/// FormBase met and the last FormContainer met, since either can veto shortcuts. Example: a
		/// toolbar on FormBase A hosted in FormContainer B, where B has no parent, returns B and
		/// stores both A and B.
		/// </summary>
		private Form FindParentForm(Control ctrl)
		{
			Form form = ctrl.FindForm();
			if (form != null)
			{
				if (this.toolbarContrinerFrm == null && form is FormBase)
				{
					this.toolbarContrinerFrm = form as FormBase;
				}
				if (form is EVDANO.Controls.Win.FormContainer)
				{
					this.toolbarDicfrmContainer = form as EVDANO.Controls.Win.FormContainer;
				}
				if (form.Parent != null)
					return FindParentForm(form.Parent);
				else
					return form;
			}
			else
				return null;
		}

		/// <summary>
		/// 获取工具栏按钮
		/// </summary>
		public ToolStripItem GenerateButton(EnumToolbarButtonType btnType)
		{
			// Hooking is lazy and retried: if the toolbar has no form yet, parentForm stays null
			// and the next generated button tries again. KeyPreview lets the form see keys before
			// the focused control does.
			if (this.parentForm == null)
			{
				this.parentForm = this.FindParentForm(this);
				if (parentForm != null)
				{
					parentForm.KeyPreview = true;
					parentForm.KeyDown += new KeyEventHandler(parentForm_KeyDown);
				}
			}
			if (btnType == EnumToolbarButtonType.Button)
			{
				ToolStripButton ts = new ToolStripButton();
				ts.Click += new EventHandler(ts_Click);
				return ts;
			}
			else if (btnType == EnumToolbarButtonType.DropDownButton)
			{
				// Drop-down buttons get no click handler, so clicking them raises no ButtonClick.
				ToolStripDropDownButton tsDropDownBtn = new ToolStripDropDownButton();
				tsDropDownBtn.AutoSize = true;
				return tsDropDownBtn;
			}
			else if (btnType == EnumToolbarButtonType.SplitButton)
			{
				ToolStripSplitButton tsSplitBtn = new ToolStripSplitButton();
				tsSplitBtn.AutoSize = true;
				// Only the main part of a split button raises ButtonClick; its arrow opens the
				// drop-down instead.
				tsSplitBtn.ButtonClick += new EventHandler(ts_Click);
				return tsSplitBtn;
			}
			else if (btnType == EnumToolbarButtonType.Label)
			{
				ToolStripLabel ts = new ToolStripLabel();
				ts.Click += new EventHandler(ts_Click);
				return ts;
			}
			else if (btnType == EnumToolbarButtonType.Separator)
			{
				return new ToolStripSeparator();
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// 创建工具栏按钮
		/// </summary>
		public ToolStripItem CreateButton(ToolbarButtonInfo btnInfo)
		{
			ToolStripItem item = GenerateButton(btnInfo.ButtonType);
			item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			item.TextImageRelation = TextImageRelation.ImageAboveText;
			if (btnInfo.ButtonType != EnumToolbarButtonType.Separator)
			{
				item.Tag = btnInfo;
				// A shortcut is appended to the caption, so Text "Save" with Shortcut "F5" shows
				// "Save(F5)". Separators get no Tag, caption or image.
				item.Text = btnInfo.Text + (string.IsNullOrEmpty(btnInfo.Shortcut) ? "" : "(" + btnInfo.Shortcut + ")");
				item.Image = btnInfo.Image;
			}
			return item;
		}

		/// <summary>
		/// 创建系统默认的工具栏按钮
		/// </summary>
		public ToolStripItem CreateButton(EnumToolbarDefaultButton sysBtn)
		{
			return CreateButton(sysBtn, EnumToolbarButtonType.Button, null);
		}

		/// <summary>
		/// 创建系统默认的工具栏按钮
		/// </summary>
		public ToolStripItem CreateButton(EnumToolbarDefaultButton sysBtn,
			EnumToolbarButtonType btnType, string shortCut)
		{
			ToolStripItem item = null;

			// A value that is not a named member becomes a number through ToString, so GetField
			// finds nothing and the method returns null. A named member must carry
			// ToolbarButtonAttribute for the [0] index to work.
			FieldInfo info = typeof(EnumToolbarDefaultButton).GetField(sysBtn.ToString());
			if (info != null)
			{
				ToolbarButtonAttribute att =
					info.GetCustomAttributes(typeof(ToolbarButtonAttribute), true)[0] as ToolbarButtonAttribute;

				if (att != null)
				{
					ToolbarButtonInfo tsbInfo = new ToolbarButtonInfo(btnType);
					tsbInfo.Command = att.Command;
					// A null shortCut falls back to the attribute's shortcut, while an empty
					// string gives the button no shortcut at all.
					tsbInfo.Shortcut = shortCut ?? att.Shortcut;
					tsbInfo.Text = att.Text;
					tsbInfo.Image = ImageResource.GetImage(att.IconType);
					item = CreateButton(tsbInfo);
				}
			}
			return item;
		}

		/// <summary>
		/// 添加按钮
		/// </summary>
		public ToolStripItem InsertButton(int index, ToolbarButtonInfo btnInfo)
		{
			ToolStripItem newItem = CreateButton(btnInfo);

			if (newItem != null)
			{
				// index must lie between 0 and Items.Count, otherwise Insert throws; the Add
				// methods pass Items.Count to append.
				Items.Insert(index, newItem);
			}

			return newItem;
		}

		/// <summary>
		/// 添加按钮
		/// </summary>
		public ToolStripItem InsertButton(int index, EnumToolbarButtonType btnType)
		{
			ToolbarButtonInfo tsbInfo = new ToolbarButtonInfo(btnType);
			return InsertButton(index, tsbInfo);
		}

		/// <summary>
		/// 添加按钮
		/// </summary>
		public ToolStripItem AddButton(ToolbarButtonInfo btnInfo)
		{
			int index = this.Items.Count;
			return InsertButton(index, btnInfo);
		}

		/// <summary>
		/// 添加按钮
		/// </summary>
		public ToolStripItem AddButton(EnumToolbarButtonType btnType)
		{
			ToolbarButtonInfo tsbInfo = new ToolbarButtonInfo(btnType);
			return AddButton(tsbInfo);
		}

		/// <summary>
		///  添加系统默认的按钮
		/// </summary>
		public ToolStripItem AddSystemButton(EnumToolbarDefaultButton sysBtn)
		{
			// The Separator member becomes a real separator item; every other member becomes a
			// plain button with the attribute's shortcut.
			if (sysBtn == EnumToolbarDefaultButton.Separator)
			{
				return AddSystemButton(sysBtn, EnumToolbarButtonType.Separator, null);
			}
			else
			{
				return AddSystemButton(sysBtn, EnumToolbarButtonType.Button, null);
			}
		}

		/// <summary>
		/// 添加系统默认的按钮
		/// </summary>
		public ToolStripItem AddSystemButton(EnumToolbarDefaultButton sysBtn,
			EnumToolbarButtonType btnType, string shortCut)
		{
			int index = this.Items.Count;
			return InsertSystemButton(index, sysBtn, btnType, shortCut);
		}

		/// <summary>
		/// 添加系统默认的按钮
		/// </summary>
		public ToolStripItem InsertSystemButton(int index, EnumToolbarDefaultButton sysBtn)
		{
			ToolStripItem btn;
			if (sysBtn == EnumToolbarDefaultButton.Separator)
			{
				btn = InsertSystemButton(index, sysBtn, EnumToolbarButtonType.Separator, null);
			}
			else
			{
				btn = InsertSystemButton(index, sysBtn, EnumToolbarButtonType.Button, null);
			}
			return btn;
		}

		/// <summary>
		/// 添加系统默认的按钮
		/// </summary>
		public ToolStripItem InsertSystemButton(int index, EnumToolbarDefaultButton sysBtn,
			EnumToolbarButtonType btnType, string shortCut)
		{
			ToolStripItem newItem = null;
			FieldInfo info = typeof(EnumToolbarDefaultButton).GetField(sysBtn.ToString());
			if (info != null)
			{
				ToolbarButtonAttribute att =
					info.GetCustomAttributes(typeof(ToolbarButtonAttribute), true)[0] as ToolbarButtonAttribute;

				if (att != null)
				{
					ToolbarButtonInfo tsbInfo = new ToolbarButtonInfo(btnType);
					tsbInfo.Command = att.Command;
					tsbInfo.Shortcut = shortCut ?? att.Shortcut;
					tsbInfo.Text = att.Text;
					tsbInfo.Image = ImageResource.GetImage(att.IconType);
					newItem = InsertButton(index, tsbInfo);
				}
			}
			return newItem;
		}

		private void parentForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the KeyCode name is compared, so modifiers are ignored: Ctrl+S and S both look
			// for Shortcut "S", and shortcuts must be written as Keys names such as "F5". A
			// disabled item, or a container whose CanActiveToolBar is false, stops the click.
			ToolStripItem item = FindButtonByShortcut(e.KeyCode.ToString());
			if (item != null && item.Enabled)
			{
				if (this.toolbarContrinerFrm != null && !toolbarContrinerFrm.CanActiveToolBar)
					return;
				if (this.toolbarDicfrmContainer != null && !toolbarDicfrmContainer.CanActiveToolBar)
					return;
				// Split buttons need PerformButtonClick because ts_Click is attached to their
				// ButtonClick, not to Click.
				if (item is ToolStripSplitButton)
				{
					(item as ToolStripSplitButton).PerformButtonClick();
				}
				else
				{
					item.PerformClick();
				}
			}
		}

		/// <summary>
		/// Detaches the shortcut handler, so an outer form that outlives the toolbar's own form no
		/// longer reaches it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && parentForm != null)
				parentForm.KeyDown -= new KeyEventHandler(parentForm_KeyDown);
			base.Dispose(disposing);
		}

		/// <summary>
		/// 根据快捷键查找按钮
		/// </summary>
		public ToolStripItem FindButtonByShortcut(string shotcut)
		{
			ToolStripItem item = null;
			// Searches only top-level items with an ordinal, case-sensitive match and returns the
			// first hit, or null; drop-down children are not searched.
			foreach (ToolStripItem subItem in Items)
			{
				ToolbarButtonInfo tempInfo = subItem.Tag as ToolbarButtonInfo;

				if (tempInfo != null && tempInfo.Shortcut == shotcut)
				{
					item = subItem;
					break;
				}
			}

			return item;
		}

		/// <summary>
		/// 根据命令查找按钮
		/// </summary>
		public ToolStripItem FindButtonByCommand(string cmd)
		{
			ToolStripItem item = null;

			foreach (ToolStripItem subItem in Items)
			{
				ToolbarButtonInfo tempInfo = subItem.Tag as ToolbarButtonInfo;

				if (tempInfo != null && tempInfo.Command == cmd)
				{
					item = subItem;
					break;
				}
			}

			return item;
		}

		private void ts_Click(object sender, EventArgs e)
		{
			ToolStripItem button = sender as ToolStripItem;

			OnButtonClick(button);
		}

		public void SetButtonSize(int size)
		{
			
		}

		/// <summary>
		/// 事件:工具条按钮被点击
		/// </summary>
		public event EventHandler<ToolbarButtonCommandArgs> ButtonClick;

		/// <summary>
		/// 按钮被点击
		/// </summary>
		private void OnButtonClick(ToolStripItem button)
		{
			if (ButtonClick != null)
			{
				string cmd = string.Empty;

				// The command comes from a ToolbarButtonInfo Tag or a plain string Tag, and is
				// empty otherwise; the clicked item is passed as the sender.
				if (button.Tag is ToolbarButtonInfo)
				{
					cmd = (button.Tag as ToolbarButtonInfo).Command;
				}
				else if (button.Tag is string)
				{
					cmd = button.Tag.ToString();
				}


				ButtonClick(button, new ToolbarButtonCommandArgs(cmd));
			}
		}

	}

	/// <summary>
	/// 工具栏按钮命令参数
	/// </summary>
	public class ToolbarButtonCommandArgs : EventArgs
	{
		public ToolbarButtonCommandArgs(string command)
		{
			this.Command = command;
		}

		/// <summary>
		/// 工具栏按钮命令
		/// </summary>
		public string Command
		{
			get;
			private set;
		}
	}
}
