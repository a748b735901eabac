using System.Collections.Generic;

namespace EVDANO.Controls.Win.Debug
{
    partial class ucDebugCollectionView
    {

        /// <summary>
        /// Dispose 方法
        /// </summary>
        /// <param name="disposing">是否处置</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent 方法
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDebugCollectionView));
            txtSearch = new ctlTextBox();
            this.ctlGridView1 = new EVDANO.Controls.Win.ctlGridView();
            this.ctlPanel1 = new EVDANO.Controls.Win.ctlPanel();
            this.ctlLabel1 = new EVDANO.Controls.Win.ctlLabel();
            ((System.ComponentModel.ISupportInitialize)this.ctlGridView1).BeginInit();
            this.ctlPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            txtSearch.Location = new System.Drawing.Point(54, 5);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new System.Drawing.Size(124, 21);
            txtSearch.TabIndex = 1;
            // 
            // ctlGridView1
            // 
            this.ctlGridView1.AllowUserToAddRows = false;
            this.ctlGridView1.AllowUserToDeleteRows = false;
            this.ctlGridView1.AllowUserToResizeRows = false;
            this.ctlGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctlGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(255)))), ((int)(((byte)(173)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ctlGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.ctlGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGridView1.Location = new System.Drawing.Point(0, 31);
            this.ctlGridView1.MergeCellColumns = ((System.Collections.Generic.List<string>)(resources.GetObject("ctlGridView1.MergeCellColumns")));
            this.ctlGridView1.Name = "ctlGridView1";
            this.ctlGridView1.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(255)))), ((int)(((byte)(173)))));
            this.ctlGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.ctlGridView1.RowTemplate.Height = 23;
            this.ctlGridView1.Size = new System.Drawing.Size(395, 315);
            this.ctlGridView1.TabIndex = 3;
            // 
            // ctlPanel1
            // 
            this.ctlPanel1.Controls.Add(txtSearch);
            this.ctlPanel1.Controls.Add(this.ctlLabel1);
            this.ctlPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctlPanel1.Location = new System.Drawing.Point(0, 0);
            this.ctlPanel1.Name = "ctlPanel1";
            this.ctlPanel1.ReadOnly = false;
            this.ctlPanel1.Size = new System.Drawing.Size(395, 31);
            this.ctlPanel1.TabIndex = 4;
            this.ctlPanel1.Visible = false;
            // 
            // ctlLabel1
            // 
            this.ctlLabel1.AutoSize = true;
            this.ctlLabel1.Location = new System.Drawing.Point(13, 9);
            this.ctlLabel1.Name = "ctlLabel1";
            this.ctlLabel1.Size = new System.Drawing.Size(41, 12);
            this.ctlLabel1.TabIndex = 0;
            this.ctlLabel1.Text = "检索：";
            // 
            // ucDebugCollectionView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctlGridView1);
            this.Controls.Add(this.ctlPanel1);
            this.Name = "ucDebugCollectionView";
            this.Size = new System.Drawing.Size(395, 346);
            ((System.ComponentModel.ISupportInitialize)this.ctlGridView1).EndInit();
            this.ctlPanel1.ResumeLayout(false);
            this.ctlPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private ctlTextBox txtSearch;
        private ctlGridView ctlGridView1;
        private ctlPanel ctlPanel1;
        private ctlLabel ctlLabel1;
    }
}
