/*
 * Keeps a list of debug messages, shows each one's time and caption in a grid, and displays the
 * selected message's payload in a view that matches its type. Each Show method wraps its argument
 * in a DebugMessage, appends it to the shared Messages list and resets the binding source. The
 * source's CurrentChanged handler then shows one view and hides the rest. The source is bound to
 * the list only in the Load handler, so messages added earlier stay in the list and appear once
 * the form loads. A user close hides the form instead of closing it, so collected messages survive
 * between showings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win.Debug
{
    public class frmDebugViewer : FormToolbarBase
    {
        /// <summary>
        /// Backing list for the grid. Every Show method appends here and the Delete button clears
        /// it. A plain List raises no change events, so each change is followed by ResetBindings.
        /// </summary>
        private List<DebugMessage> Messages;
        /// <summary>
        /// Maps each message type to the single view that displays it. It is filled once in Load. A
        /// message whose type has no key here leaves every view hidden.
        /// </summary>
        private Dictionary<DebugMessageType, IDebugObjectDisplay> listDisplayView;

        private System.ComponentModel.IContainer components;
        private ctlSplitContainer ctlSplitContainer1;
        private ctlGridView ctlGridView1;
        private ctlTabControl ctlTabControl1;
        private System.Windows.Forms.TabPage tabDebugViewContainer;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.BindingSource bindingSource1;
        private ctlPanel ctlPanel1;
        private ctlTextBox txtSearch;
        private ctlLabel ctlLabel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;

        public frmDebugViewer()
        {
            this.InitializeComponent();

            this.Messages = new List<DebugMessage>();
            this.listDisplayView = new Dictionary<DebugMessageType, IDebugObjectDisplay>();
            this.toolbar.Dock = DockStyle.Left;
            this.Load += new EventHandler(frmDebugViewer_Load);
            this.FormClosing += new FormClosingEventHandler(frmDebugViewer_FormClosing);
            this.ToolbarButtonClick += new EventHandler<ToolbarButtonCommandArgs>(frmDebugViewer_ToolbarButtonClick);
            this.bindingSource1.CurrentChanged += new EventHandler(bindingSource1_CurrentChanged);
            this.ctlGridView1.RowHeaderTextVisible = true;
            this.ctlGridView1.RowHeaderTextPaint += new ctlGridView.DataGridViewRowHeaderTextPaintEventHandler(ctlGridView1_RowHeaderTextPaint);
        }

        protected override void OnSetupToolbarButton(ctlToolbar tool)
        {
            tool.ImageScalingSize = new Size(24, 24);
            tool.AutoSize = true;
            // The click handler finds this button by comparing its command string with the Delete
            // enum name, not by the new label.
            tool.AddSystemButton(EnumToolbarDefaultButton.Delete).Text = "清除";
            tool.AddSystemButton(EnumToolbarDefaultButton.Separator);
            tool.AddSystemButton(EnumToolbarDefaultButton.Export);
        }

        private void frmDebugViewer_Load(object sender, EventArgs e)
        {            
            //初始化调试窗口显示控件
            this.listDisplayView.Add(DebugMessageType.Collection, new ucDebugCollectionView());
            this.listDisplayView.Add(DebugMessageType.DataTable, new ucDebugTableView());
            this.listDisplayView.Add(DebugMessageType.Object, new ucDebugObjectView());
            this.listDisplayView.Add(DebugMessageType.Text, new ucDebugTextView());

            // All views share the one tab page, each docked to fill it. Keeping all but one hidden
            // is what makes them act as a single switching display.
            foreach (DebugMessageType key in this.listDisplayView.Keys)
            {
                this.listDisplayView[key].Visible = false;
                this.listDisplayView[key].Dock = DockStyle.Fill;
                this.tabDebugViewContainer.Controls.Add(this.listDisplayView[key] as Control);
            }

            this.bindingSource1.DataSource = this.Messages;
            // Mono's DataGridView reads the columns' DataPropertyName only when it is bound to a
            // source whose list is already there, so the grid is bound again to the filled source.
            this.ctlGridView1.DataSource = null;
            this.ctlGridView1.DataSource = this.bindingSource1;

            // Pins the form to the top right of the primary screen's working area. For example, a
            // working area 1920 wide and a form 560 wide give Left = 1360.
            this.Left = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width;
            this.Top = 0;
        }

        private void bindingSource1_CurrentChanged(object sender, EventArgs e)
        {
            // Current is null when the list is empty, for example after clearing. That case goes
            // to the else branch.
            DebugMessage msg = this.bindingSource1.Current as DebugMessage;

            if (msg != null)
            {
                foreach (DebugMessageType key in this.listDisplayView.Keys)
                {
                    // Only the matching view receives the message as its DataSource. The other
                    // views keep whatever they showed last but are hidden.
                    if (key == msg.MessageType)
                    {
                        this.listDisplayView[key].Visible = true;
                        this.listDisplayView[key].DataSource = msg;
                    }
                    else
                    {
                        this.listDisplayView[key].Visible = false;
                    }
                }
            }
            else
            {
                foreach (DebugMessageType key in this.listDisplayView.Keys)
                {
                    this.listDisplayView[key].Visible = false;
                }
            }
        }

        public void ShowText(string text, string caption)
        {
            DebugMessage msg = new DebugMessage();
            {
                msg.Time = DateTime.Now;
                msg.MessageType = DebugMessageType.Text;
                msg.Caption = caption;
                // A null text is stored as an empty string. The other Show methods store their
                // argument as given, null included.
                msg.Obj = (text == null ? string.Empty : text);

                this.Messages.Add(msg);
                // The false argument tells bound controls that only the items changed, not the
                // schema, so the grid reloads rows without rebuilding its columns.
                this.bindingSource1.ResetBindings(false);
            }
        }

        public void ShowTable(DataTable table, string caption)
        {
            DebugMessage msg = new DebugMessage();
            {
                msg.Time = DateTime.Now;
                msg.MessageType = DebugMessageType.DataTable;
                msg.Caption = caption;
                msg.Obj = table;

                this.Messages.Add(msg);
                this.bindingSource1.ResetBindings(false);
            }
        }

        public void ShowCollection(System.Collections.IEnumerable collection, string caption)
        {
            DebugMessage msg = new DebugMessage();
            {
                msg.Time = DateTime.Now;
                msg.MessageType = DebugMessageType.Collection;
                msg.Caption = caption;
                msg.Obj = collection;

                this.Messages.Add(msg);
                this.bindingSource1.ResetBindings(false);
            }
        }

        public void ShowObject(object obj, string caption)
        {
            DebugMessage msg = new DebugMessage();
            {
                msg.Time = DateTime.Now;
                msg.MessageType = DebugMessageType.Object;
                msg.Caption = caption;
                msg.Obj = obj;

                this.Messages.Add(msg);
                this.bindingSource1.ResetBindings(false);
            }
        }

        private void frmDebugViewer_ToolbarButtonClick(object sender, ToolbarButtonCommandArgs e)
        {
            // Any other command, such as Export, falls through and does nothing here.
            if(e.Command == EnumToolbarDefaultButton.Delete.ToString())
            {
                // After the reset the source has no current item, so the selection handler hides
                // every view.
                this.Messages.Clear();
                this.bindingSource1.ResetBindings(false);
            }
        }

        protected override string FormClosingConfirmMessage
        {
            get
            {
                return null;
            }
        }

        private void ctlGridView1_RowHeaderTextPaint(object sender, ctlGridView.DataGridViewRowHeaderTextPaintEventArgs e)
        {
            // Every row header's text is painted red.
            e.ForeColor = Color.Red;
        }

        private void frmDebugViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only closes started by the user are cancelled and turned into hiding. Other close
            // reasons, such as application exit, go through normally.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Visible = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoGenerateColumns is off, so the grid shows only the two columns bound to Time and
        /// Caption. The search panel starts hidden, and the top split panel holding the grid keeps
        /// a fixed height of 198 when the form is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmDebugViewer));
            this.ctlSplitContainer1 = new ctlSplitContainer();
            this.ctlGridView1 = new ctlGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.bindingSource1 = new BindingSource(this.components);
            this.ctlPanel1 = new ctlPanel();
            this.txtSearch = new ctlTextBox();
            this.ctlLabel1 = new ctlLabel();
            this.ctlTabControl1 = new ctlTabControl();
            this.tabDebugViewContainer = new TabPage();
            this.tabPage2 = new TabPage();
            this.pnlMain.SuspendLayout();
            this.ctlSplitContainer1.Panel1.SuspendLayout();
            this.ctlSplitContainer1.Panel2.SuspendLayout();
            this.ctlSplitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.ctlGridView1)).BeginInit();
            ((ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.ctlPanel1.SuspendLayout();
            this.ctlTabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.ctlSplitContainer1);
            this.pnlMain.Size = new Size(552, 502);
            // 
            // ctlSplitContainer1
            // 
            this.ctlSplitContainer1.Dock = DockStyle.Fill;
            this.ctlSplitContainer1.FixedPanel = FixedPanel.Panel1;
            this.ctlSplitContainer1.Location = new Point(0, 0);
            this.ctlSplitContainer1.Name = "ctlSplitContainer1";
            this.ctlSplitContainer1.Orientation = Orientation.Horizontal;
            this.ctlSplitContainer1.Panel1.Controls.Add(this.ctlGridView1);
            this.ctlSplitContainer1.Panel1.Controls.Add(this.ctlPanel1);
            this.ctlSplitContainer1.Panel2.Controls.Add(this.ctlTabControl1);
            this.ctlSplitContainer1.Size = new Size(552, 502);
            this.ctlSplitContainer1.SplitterDistance = 198;
            this.ctlSplitContainer1.TabIndex = 0;
            // 
            // ctlGridView1
            // 
            this.ctlGridView1.AllowUserToAddRows = false;
            this.ctlGridView1.AllowUserToDeleteRows = false;
            this.ctlGridView1.AllowUserToResizeRows = false;
            this.ctlGridView1.AutoGenerateColumns = false;
            this.ctlGridView1.BorderStyle = BorderStyle.None;
            this.ctlGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.ctlGridView1.DataSource = this.bindingSource1;
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("宋体", 14F, FontStyle.Regular, GraphicsUnit.Point);
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = Color.FromArgb(225, 255, 173);
            cellStyle.SelectionForeColor = Color.Black;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.ctlGridView1.DefaultCellStyle = cellStyle;
            this.ctlGridView1.Dock = DockStyle.Fill;
            this.ctlGridView1.Location = new Point(0, 31);
            this.ctlGridView1.MergeCellColumns = (List<string>)resources.GetObject("ctlGridView1.MergeCellColumns");
            this.ctlGridView1.Name = "ctlGridView1";
            this.ctlGridView1.RowHeadersWidth = 25;
            this.ctlGridView1.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(225, 255, 173);
            this.ctlGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.ctlGridView1.RowTemplate.Height = 23;
            this.ctlGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.ctlGridView1.Size = new Size(552, 167);
            this.ctlGridView1.TabIndex = 0;
            // 
            // Column1
            // 
            this.Column1.DataPropertyName = "Time";
            this.Column1.HeaderText = "时间";
            this.Column1.Name = "Column1";
            this.Column1.Width = 140;
            // 
            // Column2
            // 
            this.Column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Column2.DataPropertyName = "Caption";
            this.Column2.HeaderText = "标题";
            this.Column2.Name = "Column2";
            this.Column2.Width = 60;
            // 
            // ctlPanel1
            // 
            this.ctlPanel1.Controls.Add(this.txtSearch);
            this.ctlPanel1.Controls.Add(this.ctlLabel1);
            this.ctlPanel1.Dock = DockStyle.Top;
            this.ctlPanel1.Location = new Point(0, 0);
            this.ctlPanel1.Name = "ctlPanel1";
            this.ctlPanel1.ReadOnly = false;
            this.ctlPanel1.Size = new Size(552, 31);
            this.ctlPanel1.TabIndex = 1;
            this.ctlPanel1.Visible = false;
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new Point(54, 4);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new Size(124, 23);
            this.txtSearch.TabIndex = 1;
            // 
            // ctlLabel1
            // 
            this.ctlLabel1.AutoSize = true;
            this.ctlLabel1.Location = new Point(13, 8);
            this.ctlLabel1.Name = "ctlLabel1";
            this.ctlLabel1.Size = new Size(49, 14);
            this.ctlLabel1.TabIndex = 0;
            this.ctlLabel1.Text = "检索：";
            // 
            // ctlTabControl1
            // 
            this.ctlTabControl1.Controls.Add(this.tabDebugViewContainer);
            this.ctlTabControl1.Controls.Add(this.tabPage2);
            this.ctlTabControl1.Dock = DockStyle.Fill;
            this.ctlTabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.ctlTabControl1.Location = new Point(0, 0);
            this.ctlTabControl1.Name = "ctlTabControl1";
            this.ctlTabControl1.SelectedIndex = 0;
            this.ctlTabControl1.Size = new Size(552, 300);
            this.ctlTabControl1.TabIndex = 0;
            // 
            // tabDebugViewContainer
            // 
            this.tabDebugViewContainer.Location = new Point(4, 24);
            this.tabDebugViewContainer.Name = "tabDebugViewContainer";
            this.tabDebugViewContainer.Padding = new Padding(3);
            this.tabDebugViewContainer.Size = new Size(544, 272);
            this.tabDebugViewContainer.TabIndex = 0;
            this.tabDebugViewContainer.Text = " 调试信息 ";
            this.tabDebugViewContainer.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new Point(4, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(776, 293);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = " 调用堆栈 ";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // frmDebugViewer
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(552, 541);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "frmDebugViewer";
            this.Text = "调试";
            this.TopMost = true;
            this.pnlMain.ResumeLayout(false);
            this.ctlSplitContainer1.Panel1.ResumeLayout(false);
            this.ctlSplitContainer1.Panel2.ResumeLayout(false);
            this.ctlSplitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.ctlGridView1)).EndInit();
            ((ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ctlPanel1.ResumeLayout(false);
            this.ctlPanel1.PerformLayout();
            this.ctlTabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
