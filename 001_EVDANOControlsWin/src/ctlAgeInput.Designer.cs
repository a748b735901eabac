using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;


namespace EVDANO.Controls.Win {
    partial class ctlAgeInput {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblHour;
        private System.Windows.Forms.Label lblDay;
        private ctlTextBox txtHour;
        private System.Windows.Forms.Label lblMonth;
        private ctlTextBox txtDay;
        private System.Windows.Forms.Label lblYear;
        private ctlTextBox txtMonth;
        private ctlTextBox txtYear;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHour = new System.Windows.Forms.Label();
            this.lblDay = new System.Windows.Forms.Label();
            this.lblMonth = new System.Windows.Forms.Label();
            this.lblYear = new System.Windows.Forms.Label();
            this.txtYear = new EVDANO.Controls.Win.ctlTextBox();
            this.txtMonth = new EVDANO.Controls.Win.ctlTextBox();
            this.txtDay = new EVDANO.Controls.Win.ctlTextBox();
            this.txtHour = new EVDANO.Controls.Win.ctlTextBox();
            this.SuspendLayout();
            // 
            // lblHour
            // 
            this.lblHour.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblHour.Location = new System.Drawing.Point(179, 0);
            this.lblHour.Margin = new System.Windows.Forms.Padding(0);
            this.lblHour.Name = "lblHour";
            this.lblHour.Size = new System.Drawing.Size(20, 43);
            this.lblHour.TabIndex = 1;
            this.lblHour.Text = "时";
            this.lblHour.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDay
            // 
            this.lblDay.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDay.Location = new System.Drawing.Point(140, 0);
            this.lblDay.Margin = new System.Windows.Forms.Padding(0);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(20, 43);
            this.lblDay.TabIndex = 3;
            this.lblDay.Text = "天";
            this.lblDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMonth
            // 
            this.lblMonth.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblMonth.Location = new System.Drawing.Point(101, 0);
            this.lblMonth.Margin = new System.Windows.Forms.Padding(0);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(20, 43);
            this.lblMonth.TabIndex = 5;
            this.lblMonth.Text = "月";
            this.lblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblYear
            // 
            this.lblYear.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblYear.Location = new System.Drawing.Point(62, 0);
            this.lblYear.Margin = new System.Windows.Forms.Padding(0);
            this.lblYear.Name = "lblYear";
            this.lblYear.Size = new System.Drawing.Size(20, 43);
            this.lblYear.TabIndex = 7;
            this.lblYear.Text = "岁";
            this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtYear
            // 
            this.txtYear.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtYear.EnterMoveNextControl = true;
            this.txtYear.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtYear.Location = new System.Drawing.Point(35, 0);
            this.txtYear.MaxLength = 3;
            this.txtYear.Name = "txtYear";
            this.txtYear.Size = new System.Drawing.Size(27, 23);
            this.txtYear.TabIndex = 0;
            this.txtYear.TabStop = false;
            this.txtYear.Text = "200";
            // 
            // txtMonth
            // 
            this.txtMonth.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtMonth.EnterMoveNextControl = true;
            this.txtMonth.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtMonth.Location = new System.Drawing.Point(82, 0);
            this.txtMonth.MaxLength = 2;
            this.txtMonth.Name = "txtMonth";
            this.txtMonth.Size = new System.Drawing.Size(19, 23);
            this.txtMonth.TabIndex = 1;
            this.txtMonth.TabStop = false;
            this.txtMonth.Text = "20";
            // 
            // txtDay
            // 
            this.txtDay.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtDay.EnterMoveNextControl = true;
            this.txtDay.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtDay.Location = new System.Drawing.Point(121, 0);
            this.txtDay.MaxLength = 2;
            this.txtDay.Name = "txtDay";
            this.txtDay.Size = new System.Drawing.Size(19, 23);
            this.txtDay.TabIndex = 2;
            this.txtDay.TabStop = false;
            this.txtDay.Text = "20";
            // 
            // txtHour
            // 
            this.txtHour.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtHour.EnterMoveNextControl = true;
            this.txtHour.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtHour.Location = new System.Drawing.Point(160, 0);
            this.txtHour.MaxLength = 2;
            this.txtHour.Name = "txtHour";
            this.txtHour.Size = new System.Drawing.Size(19, 23);
            this.txtHour.TabIndex = 3;
            this.txtHour.TabStop = false;
            this.txtHour.Text = "20";
            // 
            // ctlAgeInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.txtYear);
            this.Controls.Add(this.lblYear);
            this.Controls.Add(this.txtMonth);
            this.Controls.Add(this.lblMonth);
            this.Controls.Add(this.txtDay);
            this.Controls.Add(this.lblDay);
            this.Controls.Add(this.txtHour);
            this.Controls.Add(this.lblHour);
            this.Font = new System.Drawing.Font("宋体", 10.5F);
            this.Name = "ctlAgeInput";
            this.Size = new System.Drawing.Size(199, 43);
            this.Enter += new System.EventHandler(this.ctlAgeInput_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
