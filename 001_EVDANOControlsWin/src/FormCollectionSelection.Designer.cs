namespace EVDANO.Controls.Win
{
    partial class FormCollectionSelection
    {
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCollectionSelection));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlFilter = new EVDANO.Controls.Win.ctlPanel();
            this.txtSearch = new EVDANO.Controls.Win.ctlTextBox();
            this.ctlLabel1 = new EVDANO.Controls.Win.ctlLabel();
            this.ctlPanel2 = new EVDANO.Controls.Win.ctlPanel();
            this.gridList = new EVDANO.Controls.Win.ctlGridView();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlBottom = new EVDANO.Controls.Win.ctlPanel();
            this.lblTips = new EVDANO.Controls.Win.ctlLabel();
            this.lblMsg = new EVDANO.Controls.Win.ctlLabel();
            this.pnlMain.SuspendLayout();
            this.pnlFilter.SuspendLayout();
            this.ctlPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.ctlPanel2);
            this.pnlMain.Controls.Add(this.pnlFilter);
            this.pnlMain.Size = new System.Drawing.Size(415, 391);
            // 
            // pnlFilter
            // 
            this.pnlFilter.Controls.Add(this.txtSearch);
            this.pnlFilter.Controls.Add(this.ctlLabel1);
            this.pnlFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFilter.Location = new System.Drawing.Point(0, 0);
            this.pnlFilter.Name = "pnlFilter";
            this.pnlFilter.ReadOnly = false;
            this.pnlFilter.Size = new System.Drawing.Size(415, 34);
            this.pnlFilter.TabIndex = 0;
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(76, 5);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(185, 23);
            this.txtSearch.TabIndex = 1;
            // 
            // ctlLabel1
            // 
            this.ctlLabel1.AutoSize = true;
            this.ctlLabel1.Location = new System.Drawing.Point(33, 10);
            this.ctlLabel1.Name = "ctlLabel1";
            this.ctlLabel1.Size = new System.Drawing.Size(49, 14);
            this.ctlLabel1.TabIndex = 0;
            this.ctlLabel1.Text = "检索：";
            // 
            // ctlPanel2
            // 
            this.ctlPanel2.Controls.Add(this.gridList);
            this.ctlPanel2.Controls.Add(this.pnlBottom);
            this.ctlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlPanel2.Location = new System.Drawing.Point(0, 34);
            this.ctlPanel2.Name = "ctlPanel2";
            this.ctlPanel2.ReadOnly = false;
            this.ctlPanel2.Size = new System.Drawing.Size(415, 357);
            this.ctlPanel2.TabIndex = 1;
            // 
            // gridList
            // 
            this.gridList.AllowUserToAddRows = false;
            this.gridList.AllowUserToDeleteRows = false;
            this.gridList.AllowUserToResizeRows = false;
            this.gridList.AutoGenerateColumns = false;
            this.gridList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridList.ColumnHeadersHeight = 25;
            this.gridList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridList.DataSource = this.bindingSource1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(255)))), ((int)(((byte)(173)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridList.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.gridList.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(205)))), ((int)(((byte)(242)))));
            this.gridList.Location = new System.Drawing.Point(0, 0);
            this.gridList.MergeCellColumns = ((System.Collections.Generic.List<string>)(resources.GetObject("gridList.MergeCellColumns")));
            this.gridList.MultiSelect = false;
            this.gridList.Name = "gridList";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridList.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridList.RowHeadersWidth = 15;
            this.gridList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridList.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(255)))), ((int)(((byte)(173)))));
            this.gridList.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.gridList.RowTemplate.Height = 23;
            this.gridList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridList.Size = new System.Drawing.Size(415, 333);
            this.gridList.TabIndex = 5;
            this.gridList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridList_CellDoubleClick);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.lblTips);
            this.pnlBottom.Controls.Add(this.lblMsg);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 333);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.ReadOnly = false;
            this.pnlBottom.Size = new System.Drawing.Size(415, 24);
            this.pnlBottom.TabIndex = 6;
            // 
            // lblTips
            // 
            this.lblTips.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTips.AutoSize = true;
            this.lblTips.Font = new System.Drawing.Font("宋体", 9F);
            this.lblTips.ForeColor = System.Drawing.Color.Red;
            this.lblTips.Location = new System.Drawing.Point(323, 6);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(89, 12);
            this.lblTips.TabIndex = 1;
            this.lblTips.Text = "双击或回车选择";
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(7, 5);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(70, 14);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "ctlLabel2";
            // 
            // FormCollectionSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(415, 416);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCollectionSelection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmDictSelection";
            this.Shown += new System.EventHandler(this.frmDictSelection_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDictSelection_KeyDown);
            this.pnlMain.ResumeLayout(false);
            this.pnlFilter.ResumeLayout(false);
            this.pnlFilter.PerformLayout();
            this.ctlPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ctlPanel ctlPanel2;
        protected System.Windows.Forms.BindingSource bindingSource1;
        private ctlPanel pnlBottom;
        private ctlLabel lblMsg;
        protected ctlPanel pnlFilter;
        private ctlGridView gridList;
        private ctlLabel lblTips;
        protected ctlTextBox txtSearch;
        protected ctlLabel ctlLabel1;
    }
}
