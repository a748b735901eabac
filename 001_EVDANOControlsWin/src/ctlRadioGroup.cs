/*
 * A radio-button group whose buttons are built lazily from Items into a docked, scrolling flow
 * panel. A rebuild is flagged by itemCreated being false, which holds at start, after Items.Clear
 * (through ListChanged) and after Refresh; it runs at the next paint or Value assignment. The
 * selection is kept two ways: by value, through each item's radio link, and by position, through
 * _selectIndex, which a rebuild uses to restore the checked button. SelectionChanged fires when a
 * button becomes checked, unless EnabledFireCheckedEvent is false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{

	[global::System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.RadioButton))]
    public class ctlRadioGroup : System.Windows.Forms.UserControl
	{		
		#region 私有变量
		private bool itemCreated = false;
		private RadioGroupItemCollection _items = new RadioGroupItemCollection();
		private object _value = null;
		/// <summary>
		/// Starts at 0, so the first build checks the first item. It is updated from the checked
		/// button and by SelectedIndex.
		/// </summary>
		private int _selectIndex = 0;

		/// <summary>
		/// 设计器生成的控件变量
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ctlFlowLayoutPanel pnlMain;
		#endregion

		#region 构造函数，初始化构建程序
		public ctlRadioGroup()
		{
			InitializeComponent();
			this.BackColor = System.Drawing.Color.White;
			_items.ListChanged += new System.EventHandler(_items_ListChanged);
		}
		#endregion
	
		#region 选择集合
		private void _items_ListChanged(object sender, System.EventArgs e)
		{
			// Items.Add raises no ListChanged, so items added after a build stay unseen until
			// Clear or Refresh flags a rebuild.
			itemCreated = false;
		}
		#endregion
	
		#region 基础属性及方法
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RadioGroupItemCollection Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// A hook called at the start of every rebuild, before the buttons are created, so a
		/// subclass can fill Items there.
		/// </summary>
		protected virtual void CustomInitItems()
		{
			
		}

		/// <summary>
		/// Flags a rebuild, which then happens during the paint that Refresh forces.
		/// </summary>
		public override void Refresh()
		{
			itemCreated = false;
			this.Invalidate();
			base.Refresh();
		}
		
		private void EnsureItemCreated()
		{
			if (!itemCreated)
			{
				CustomInitItems();				
				// Disposing a child removes it from the panel, so the loop walks backwards to keep
				// indexes valid.
				for (int i = this.pnlMain.Controls.Count - 1; i >= 0; i--)
					this.pnlMain.Controls[i].Dispose();
				this.pnlMain.Controls.Clear();
				ctlRadioButton rb;
				for (int i = 0; i < this.Items.Count; i++)
				{
					RadioGroupItem item = this.Items[i];
					rb = new ctlRadioButton();
					rb.CheckedChanged += new EventHandler(radio_CheckedChanged);
					rb.AutoSize = true;
					rb.Text = item.Caption;
					// This link lets SetChecked and SetValue reach the button through its item.
					item.radio = rb;
					this.pnlMain.Controls.Add(rb);
				}
				// A rebuild restores the selection by position, not by value: the index of the
				// last checked button, or with the initial index of 0 the first item.
				SetChecked(false);   
				itemCreated = true;
			}
		}
		#endregion

		#region 绘制
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Because building happens here, a group that is never painted and never given a Value
			// has no buttons.
			EnsureItemCreated();
		}
		#endregion

		#region 事件
		/// <summary>
		/// A protected switch for subclasses. When false, checked changes still update _selectIndex
		/// but raise no SelectionChanged, including the changes made by a rebuild.
		/// </summary>
		protected bool EnabledFireCheckedEvent = true;
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			// A change raises CheckedChanged on both the button turning on and the one turning
			// off. Only the checked one updates the index and raises the event, so a user click
			// yields one SelectionChanged.
			if ((sender as ctlRadioButton).Checked)
				_selectIndex = this.pnlMain.Controls.IndexOf(sender as Control);
			if(!this.EnabledFireCheckedEvent)
				return;
			if((sender as ctlRadioButton).Checked )
			{
				if(SelectionChanged!=null)
					SelectionChanged(this,EventArgs.Empty);
			}
		}
		public event EventHandler SelectionChanged;	
		#endregion

		#region 绑定属性
		[Bindable(true), DefaultValue(null), Editor(typeof(UIObjectEditor),typeof(System.Drawing.Design.UITypeEditor)), TypeConverter(typeof(ObjectEditorTypeConverter))]
		public virtual object Value
		{
			get
			{
				// The checked button's item value replaces _value. With no button checked, or
				// before any build, the last assigned value is returned unchanged.
				SetValue();
				return _value;
			}
			set
			{
				this._value = value;
				// Buttons must exist before checking by value; on a first build the check by index
				// runs first and is then overridden. Example: with item values 1, 2, 3, setting
				// Value to 2 checks the second button, while 5 unchecks all, and reading Value
				// then still returns 5.
				EnsureItemCreated();
				SetChecked(true);
			}
		}

		public RadioGroupItem SelectedItem
		{
			get
			{
				// GetByValue skips items with a null Value, so a null Value yields no SelectedItem
				// even when SetChecked checked such an item.
				return this._items.GetByValue(this.Value);
			}
		}

		public int SelectedIndex
		{
			get
			{
                int i = 0;
                // Position of the first checked button in the panel, or -1 if none. The result is
                // also stored as the index the next rebuild restores.
                foreach (ctlRadioButton rb in  this.pnlMain.Controls )
                {
                    if (rb != null && rb.Checked)
                    {
                        _selectIndex = i;
                        return _selectIndex;
                    }
                    else
                    {                      
                        i++;
                    }
                }
                _selectIndex = -1;
                return _selectIndex;
            }
			set
			{
				_selectIndex = value;
                // An out-of-range index is stored but checks nothing now; a later rebuild then
                // leaves every button unchecked.
                if (value >= 0 && this.pnlMain.Controls.Count > value)
                {
                    (this.pnlMain.Controls[value] as ctlRadioButton).Checked = true;
                }
                
			}
		}
		void SetChecked(bool byValue)
		{
			// With byValue true, the item whose Value equals _value is checked and the rest
			// unchecked; with false, the same is done by position against _selectIndex. Items
			// without a button yet are skipped.
			for (int i = 0; i < this.Items.Count; i++)
			{
				RadioGroupItem item= this.Items[i];
				if(byValue)
				{	
					if(IsEquals(item.Value,_value))
					{
						if (item.radio != null)
							item.radio.Checked = true;
					}
					else  					
					{	
						if(item.radio!=null)				
							item.radio.Checked=false;
					}
				}
				else
				{
					if (i == _selectIndex)
					{
						if (item.radio != null)
							item.radio.Checked = true;
					}
					else
					{
						if (item.radio != null)
							item.radio.Checked = false;
					}
				}
			}
		}

		void SetValue()
		{
			// The first checked item in Items order sets the value.
			foreach(RadioGroupItem item in Items)
			{
				if(item.radio != null && item.radio.Checked )
				{
					_value= item.Value;
					break;
				}
			}		
		}
		bool IsEquals(object val1,object val2)
		{
			// Two nulls count as equal here, so a null Value checks an item whose Value is null.
			if(val1 == val2)
				return true;
			else if(val1 != null && val2 != null)

				return val1.Equals(val2);
			else
				return false;
		}
		#endregion
	
		#region UI属性
		/// <summary>
		/// DefaultValue matches the White set in the constructor, so the designer leaves White out
		/// of generated code.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "White")]	
		public override System.Drawing.Color BackColor
		{			
			get{return base.BackColor;}
			set{ base.BackColor = value;}
		}
		
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
		}

        #endregion

        #region 清理所有正在使用的资源。		
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is null unless the designer adds components. The panel is a child
				// control and is disposed by the base Dispose.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

            this.pnlMain = new ctlFlowLayoutPanel();
            
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.AutoScroll = true;
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(257, 54);
            this.pnlMain.TabIndex = 0;
            // 
            // ctlRadioGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMain);
            this.Font =  new System.Drawing.Font("宋体",10.5f);
            this.Name = "ctlRadioGroup";
            this.Size = new System.Drawing.Size(257, 54);
			this.ResumeLayout(false);
		}		
		#endregion
        
    }	
}
