/*
 * Hosts several child controls or forms in one window. A navigation strip on the left holds link
 * labels sorted into group panels, and the content panel on the right shows one item at a time.
 * RegisterItem calls queue FormContainerItem entries, each built later from a type, a factory
 * delegate or a ready instance. When the form is first shown, BuildMenu turns the queued items
 * into grouped links and then shows the default or first item. Clicking a link highlights it and
 * calls ShowItem, which creates the control lazily, embeds it once and swaps visibility with the
 * previously shown control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using NE.Core;

namespace EVDANO.Controls.Win
{
   public class FormContainer:FormBase
    {
       /// <summary>
       /// Registered items in registration order; BuildMenu lays out links in this order and
       /// OnShown falls back to element 0.
       /// </summary>
       private List<FormContainerItem> Items = new List<FormContainerItem>();
       /// <summary>
       /// Group panels keyed by normalized group name; each panel's first child is the
       /// ItemLayoutPanel that holds its links, which BuildMenu relies on when it reuses a group.
       /// </summary>
       private System.Collections.Generic.Dictionary<string, XPPanel> groupPanels = new System.Collections.Generic.Dictionary<string, XPPanel>();
       
       /// <summary>
       /// The control now visible in the content panel; ShowItem hides it when another item is
       /// chosen, and it is cleared when its form closes.
       /// </summary>
       private Control CurrentActiveItem;
       #region 构造函数
       public  FormContainer()
        {
            InitializeComponent();

         
        }
        #endregion

       #region 注册组件
       /// <summary>
       /// 所需参数
       /// </summary>
       /// <param name="assembly">组件所在的程序集（dll)</param>
       /// <param name="typeName">组件类型名称</param>
       /// <param name="caption">组件标题</param>
       /// <param name="group">组件所属组名</param>
       /// <param name="icon">组件图标</param>
       public FormContainerItem RegisterItem(string assembly,string typeName,string caption,string group,System.Drawing.Image icon)
       {
           // The type is resolved by name from the loaded assembly; a null result throws an
           // exception naming both the assembly and the type, and nothing is registered.
           NetDllLoader netDllLoader = new NetDllLoader(assembly);
           Type type = netDllLoader.GetType(typeName);
           if (null == type)
           {
               throw new Exception(string.Format("无法加载{0}中的类型{1}", assembly, typeName));
           }
           return RegisterItem(type, caption, group, icon);
       }


       /// <summary>
       /// 所需参数
       /// </summary>
       /// <param name="type">组件类型SYstem.Type</param>
       /// <param name="caption">组件标题</param>
       /// <param name="group">组件所属组名</param>
       /// <param name="icon">组件图标</param>
       public FormContainerItem RegisterItem(Type type, string caption, string group,System.Drawing.Image icon)
       {
           // Only the type is stored; ShowItem creates the instance with its parameterless
           // constructor the first time the item is displayed.
           FormContainerItem item = new FormContainerItem();
           item.TypeItem = type;
           item.Caption = caption;
           item.Group = group;
           item.Icon = icon;

           this.Items.Add(item);
           return item;
           
       }
       /// <summary>
       /// 所需参数
       /// </summary>
       /// <param name="showitemhandler">创建组件的函数句柄</param>
       /// <param name="caption">组件标题</param>
       /// <param name="group">组件所属组名</param>
       /// <param name="icon">组件图标</param>
       public FormContainerItem RegisterItem(SubElementCreateHandler showitemhandler, string caption, string group, System.Drawing.Image icon)
       {
           // The delegate is called on first display, and again after the form it produced closes,
           // since closing clears the instance.
           FormContainerItem item = new FormContainerItem();
           item.FormCreateHandler = showitemhandler;
           item.Caption = caption;
           item.Group = group;
           item.Icon = icon;

           this.Items.Add(item);
           return item;

       }

       /// <summary>
       /// 所需参数
       /// </summary>
       /// <param name="instance">组件实例</param>
       /// <param name="caption">组件标题</param>
       /// <param name="group">组件所属组名</param>
       /// <param name="icon">组件图标</param>
       public FormContainerItem RegisterItem(System.Windows.Forms.Control instance, string caption, string group, System.Drawing.Image icon)
       {
           // The instance is shown as given; if it is a Form that gets closed, the item has no
           // type or factory to rebuild it, so later clicks on it show nothing.
           FormContainerItem item = new FormContainerItem();
           item.Instance = instance;
           item.Caption = caption;
           item.Group = group;
           item.Icon = icon;

           this.Items.Add(item);
           return item;

       }
       #endregion

       #region 属性
       /// <summary>
       /// 指定默认显示的组件,如果不指定，就以容器是添加的顺序最先的一个组件（FormContainerItem）为准。
       /// </summary>
       public FormContainerItem DefaultItem { get; set; }
      
       #endregion

       #region 生成导航条的按钮及面板分组
       private void BuildMenu()
       {
           
           xpPanelGroup1.SuspendLayout();

           foreach (FormContainerItem item in this.Items)
           {                
               string group;

              

               // Null, empty and whitespace-only group names all share the key string.Empty, e.g.
               // null and "  " land in one panel whose caption is the raw Group of the first such
               // item.
               if (string.IsNullOrEmpty(item.Group)||item.Group.Trim()==string.Empty)
                {
                    group = string.Empty;
               }
               else
               {
                    group = item.Group;
               }

                ItemLayoutPanel lp;
                if (!groupPanels.ContainsKey(group))
                {                    
                    //创建新的组
                    XPPanel xpanel = new XPPanel();
                    xpanel.XPPanelStyle = XPPanelStyle.WindowsXP;
                    xpanel.CaptionCornerType = CornerType.Top;

                    xpanel.Caption = item.Group;
                    xpanel.AutoSize = true;

                    lp = new ItemLayoutPanel();
                    lp.AutoSize = true;
                    xpanel.Controls.Add(lp);
                    lp.Dock = DockStyle.Fill;

                    this.xpPanelGroup1.Controls.Add(xpanel);

                    groupPanels.Add(group, xpanel);
                }
                else
                {
                   // Reuses the group's layout panel, which is the first control added to the
                   // group panel when it was created.
                   lp =  groupPanels[group].Controls[0] as ItemLayoutPanel;
                }

                //创建menu按钮
                ctlLinkLabel lbl = new ctlLinkLabel();
                lbl.AutoSize = false;
                lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // Link width follows the navigation strip's width at build time, e.g. the
                // designer's 166 px gives 136 px; changing LeftBarWidth later does not resize
                // existing links.
                lbl.Width = this.LeftBarWidth-30;
                // Height is the form font's point size plus 18, truncated to int, e.g. 10.5 gives
                // 28.
                lbl.Height = (int)(this.Font.Size + 18);
                if (item.Icon != null)
                {
                    lbl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    lbl.Image = item.Icon;
                    // Left padding pushes the text past the icon, e.g. a 16 px icon gives 21 px,
                    // so the text starts 5 px after the image.
                    lbl.Padding = new Padding(item.Icon.Width + 5, 0, 0, 0); 
                }
                lbl.Font = new  Font("宋体", 10.5f, FontStyle.Bold);
                lbl.VisitedLinkColor = System.Drawing.Color.Blue;
                lbl.ActiveLinkColor = System.Drawing.Color.White;                
                lbl.LinkBehavior = LinkBehavior.HoverUnderline;
                if (item.Caption==null )
                {
                    // Items registered by instance or factory have no type; the instance's type, if
                    // any, names them.
                    Type type = item.TypeItem ?? (item.Instance != null ? item.Instance.GetType() : null);
                    lbl.Text = type != null ? type.Name : string.Empty;
                }
                else
                {
                    lbl.Text = item.Caption;
                }
                
               // The item rides on Tag so lbl_Click can find what to show; listAllLink keeps every
               // link for highlighting.
               lbl.Click += new EventHandler(lbl_Click);
               lbl.Tag = item;
               lp.ItemSpacing = 0;
               lp.Controls.Add(lbl);
               this.listAllLink.Add(lbl);
           }



           //滚动到最上面这个组（分类）
           if (xpPanelGroup1.Controls.Count > 0)
           {
               // Scrolls to the first group that was added.
               xpPanelGroup1.ScrollControlIntoView(xpPanelGroup1.Controls[0]);
           }
           xpPanelGroup1.ResumeLayout();
        }
       #endregion

       #region 显示组件

       /// <summary>
       /// Every link created by BuildMenu across all groups; lbl_Click walks it so exactly one link
       /// is highlighted.
       /// </summary>
       private System.Collections.Generic.List<ctlLinkLabel> listAllLink = new System.Collections.Generic.List<ctlLinkLabel>();
       private void lbl_Click(object sender, EventArgs e)
       {
           ctlLinkLabel lbl = sender as ctlLinkLabel;



           FormContainerItem item = lbl.Tag as FormContainerItem;
            

           xpPanelGroup1.SuspendLayout();  
           // The clicked link gets white text on royal blue; all other links go back to blue on
           // transparent.
           foreach (ctlLinkLabel l in listAllLink)
           {
               if (l == lbl)
               {
                   l.BackColor = Color.RoyalBlue;
                   l.LinkColor =Color.White;                   
               }else
               {
                   l.BackColor = Color.Transparent;
                   l.LinkColor =Color.Blue;  
               }
           }
           xpPanelGroup1.ResumeLayout();    
           lbl.Parent.Focus();
           
           // Processing pending messages lets the new highlight paint before ShowItem runs, which
           // may construct the item.
           System.Windows.Forms.Application.DoEvents();
           ShowItem(item);
           
       }
       private void ShowItem(FormContainerItem item)
       {
           this.ctlPanel1.SuspendLayout();
           // Creation order: factory first, then type, so a factory wins when both are set; with
           // neither, layout is restored and the method returns without changing what is shown.
           if (item.Instance == null )
           {
               if (item.FormCreateHandler != null)
               {
                   item.Instance = item.FormCreateHandler();
               }
               else if (item.TypeItem != null)
               {
                   item.Instance = Activator.CreateInstance(item.TypeItem) as Control;
               }
               else if (item.Instance == null)
               {
                   this.ctlPanel1.ResumeLayout();
                   return;
               }
           }

           // Embedding happens once per instance; Inited keeps the control from being added, or
           // its events hooked, a second time.
           if (!item.Inited)
           {
               item.Instance.Dock = System.Windows.Forms.DockStyle.Fill;
               // A Form needs TopLevel false before it can be added as a child control; its border
               // and caption are removed so it fills the panel like a plain control.
               if (item.Instance is System.Windows.Forms.Form)
               {
                   Form frm = item.Instance as Form;

                   frm.TopLevel = false;
                   this.ctlPanel1.Controls.Add(item.Instance);

                   frm.FormBorderStyle = FormBorderStyle.None;//去掉按钮，标题等

                   frm.FormClosed += new FormClosedEventHandler(frm_FormClosed);
                   frm.Load += new EventHandler(frm_Load);

                 
               }
               else
               {
                   this.ctlPanel1.Controls.Add(item.Instance);
               }
               item.Inited = true;
           }

           // Skips hiding, showing and the hook when the chosen item is already visible, e.g. when
           // the active link is clicked twice.
           if (CurrentActiveItem != item.Instance)
           {
               if (CurrentActiveItem != null)
               {
                   CurrentActiveItem.Visible = false;
               }
               
               item.Instance.Visible = true;
               CurrentActiveItem = item.Instance;

               // Only the active FormBase instance gets CanActiveToolBar true; every other created
               // FormBase is set to false.
               foreach (FormContainerItem i in Items)
               {
                   

                   if (i.Instance is FormBase)
                   {
                       if(CurrentActiveItem == i.Instance)
                       {
                           (i.Instance as FormBase).CanActiveToolBar= true;
                       }else
                       {
                            (i.Instance as FormBase).CanActiveToolBar= false;
                       }
                   }
               }


               // Subclasses react through this hook, which runs only when the shown control
               // actually changes.
               OnActiveItem(item.Instance);
           }
          
          

           this.ctlPanel1.ResumeLayout();
       }
        /// <summary>
        /// Relays each hosted form's Load to SubFormLoad, with the form as sender.
        /// </summary>
        private void frm_Load(object sender, EventArgs e)
        {
            if (SubFormLoad != null)
            {
                SubFormLoad(sender, e);
            }
        }


        /// <summary>
        /// Clearing Instance and Inited makes the next ShowItem rebuild the item from its factory
        /// or type and embed it again.
        /// </summary>
        private void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            foreach (FormContainerItem item in this.Items)
            {

                if (item.Instance == sender)
                {
                    item.Instance = null;
                    item.Inited = false;
                    break;
                }
            }

            // Forgetting the closed form keeps the next ShowItem from trying to hide it.
            if (CurrentActiveItem == sender)
            {
                CurrentActiveItem = null;
            }
        }
        /// <summary>
        /// Empty by default; override it to respond to the newly shown control.
        /// </summary>
        protected virtual void OnActiveItem(Control item)
        {

        }

        /// <summary>
        /// Raised from the Load of each Form that ShowItem embeds.
        /// </summary>
        public event EventHandler SubFormLoad;      
        #endregion

       #region 重写属性

       /// <summary>
       /// The menu is built only here, so every RegisterItem call must come before the form is
       /// first shown. At start DefaultItem is shown, or else the first registered item.
       /// </summary>
       protected override void OnShown(EventArgs e)
       {
           base.OnShown(e);

           BuildMenu();
           
           // DefaultItem is shown even if it was never registered, though it then has no link in
           // the menu.
           if (DefaultItem != null)
           {
               ShowItem(DefaultItem);
           }
           else if (this.Items.Count > 0)
           {
               ShowItem(this.Items[0]);
           }
          
       }

       

       /// <summary>
       /// Width of the navigation strip, read and written straight through to the group container.
       /// </summary>
       public int LeftBarWidth
       {
           get
           {
               return xpPanelGroup1.Width;
           }
           set
           {
               xpPanelGroup1.Width = value;
           }
       }
       #endregion

        #region 自动生成代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout: the navigation group is docked left at 166 px and the content
        /// panel fills the rest; the loading label and picture box start hidden, and no code in
        /// this class shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.xpPanelGroup1 = new EVDANO.Controls.Win.XPPanelGroup();
            this.ctlPanel1 = new EVDANO.Controls.Win.ctlPanel();
            this.ctlPictureBox1 = new EVDANO.Controls.Win.ctlPictureBox();
            this.ctlLabel1 = new EVDANO.Controls.Win.ctlLabel();
            ((System.ComponentModel.ISupportInitialize)(this.xpPanelGroup1)).BeginInit();
            this.ctlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlPictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // xpPanelGroup1
            // 
            this.xpPanelGroup1.AutoScroll = true;
            this.xpPanelGroup1.BackColor = System.Drawing.Color.Transparent;
            this.xpPanelGroup1.Dock = System.Windows.Forms.DockStyle.Left;
            this.xpPanelGroup1.Location = new System.Drawing.Point(0, 0);
            this.xpPanelGroup1.Name = "xpPanelGroup1";
            this.xpPanelGroup1.PanelGradient.End = System.Drawing.Color.CornflowerBlue;
            this.xpPanelGroup1.PanelGradient.Start = System.Drawing.Color.CornflowerBlue;
            this.xpPanelGroup1.Size = new System.Drawing.Size(166, 573);
            this.xpPanelGroup1.TabIndex = 0;
            // 
            // ctlPanel1
            // 
            this.ctlPanel1.Controls.Add(this.ctlPictureBox1);
            this.ctlPanel1.Controls.Add(this.ctlLabel1);
            this.ctlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlPanel1.Location = new System.Drawing.Point(166, 0);
            this.ctlPanel1.Name = "ctlPanel1";
            this.ctlPanel1.ReadOnly = false;
            this.ctlPanel1.Size = new System.Drawing.Size(626, 573);
            this.ctlPanel1.TabIndex = 1;
            // 
            // ctlPictureBox1
            // 
            this.ctlPictureBox1.Location = new System.Drawing.Point(178, 227);
            this.ctlPictureBox1.Name = "ctlPictureBox1";
            this.ctlPictureBox1.Size = new System.Drawing.Size(51, 50);
            this.ctlPictureBox1.TabIndex = 1;
            this.ctlPictureBox1.TabStop = false;
            this.ctlPictureBox1.Visible = false;
            // 
            // ctlLabel1
            // 
            this.ctlLabel1.AutoSize = true;
            this.ctlLabel1.Font = new System.Drawing.Font("宋体", 15F);
            this.ctlLabel1.Location = new System.Drawing.Point(221, 236);
            this.ctlLabel1.Name = "ctlLabel1";
            this.ctlLabel1.Size = new System.Drawing.Size(139, 20);
            this.ctlLabel1.TabIndex = 0;
            this.ctlLabel1.Text = "窗体加载中...";
            this.ctlLabel1.Visible = false;
            // 
            // FormContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(792, 573);
            this.Controls.Add(this.ctlPanel1);
            this.Controls.Add(this.xpPanelGroup1);
            this.Name = "FormContainer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmFormContainer";
            ((System.ComponentModel.ISupportInitialize)(this.xpPanelGroup1)).EndInit();
            this.ctlPanel1.ResumeLayout(false);
            this.ctlPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlPictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The navigation container, the content host, and the hidden loading label and picture box
        /// placed inside the content host.
        /// </summary>
        private XPPanelGroup xpPanelGroup1;
        private ctlPanel ctlPanel1;
        private ctlLabel ctlLabel1;
        private ctlPictureBox ctlPictureBox1;
        #endregion
    }
}
