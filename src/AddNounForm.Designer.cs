using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class AddNounForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.grpUnit = new GroupBox();
            this.txtUnit = new TextBox();
            this.btnAddUnit = new Button();
            this.lstUnits = new ListBox();
            this.btnDeleteUnit = new Button();
            this.grpRemark = new GroupBox();
            this.txtRemark = new TextBox();
            this.btnAddRemark = new Button();
            this.lstRemarks = new ListBox();
            this.btnDeleteRemark = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.grpUnit.SuspendLayout();
            this.grpRemark.SuspendLayout();
            this.SuspendLayout();
            this.grpUnit.Controls.Add(this.btnDeleteUnit);
            this.grpUnit.Controls.Add(this.lstUnits);
            this.grpUnit.Controls.Add(this.btnAddUnit);
            this.grpUnit.Controls.Add(this.txtUnit);
            this.grpUnit.Location = new Point(12, 12);
            this.grpUnit.Size = new Size(210, 270);
            this.grpUnit.TabStop = false;
            this.grpUnit.Text = "单位";
            this.txtUnit.Location = new Point(10, 22);
            this.txtUnit.MaxLength = 20;
            this.txtUnit.Size = new Size(120, 21);
            this.btnAddUnit.Location = new Point(136, 20);
            this.btnAddUnit.Size = new Size(64, 25);
            this.btnAddUnit.Text = "添加";
            this.btnAddUnit.Click += new EventHandler(this.btnAddUnit_Click);
            this.lstUnits.ItemHeight = 12;
            this.lstUnits.Location = new Point(10, 52);
            this.lstUnits.Size = new Size(190, 172);
            this.btnDeleteUnit.Location = new Point(136, 234);
            this.btnDeleteUnit.Size = new Size(64, 25);
            this.btnDeleteUnit.Text = "删除";
            this.btnDeleteUnit.Click += new EventHandler(this.btnDeleteUnit_Click);
            this.grpRemark.Controls.Add(this.btnDeleteRemark);
            this.grpRemark.Controls.Add(this.lstRemarks);
            this.grpRemark.Controls.Add(this.btnAddRemark);
            this.grpRemark.Controls.Add(this.txtRemark);
            this.grpRemark.Location = new Point(238, 12);
            this.grpRemark.Size = new Size(210, 270);
            this.grpRemark.TabStop = false;
            this.grpRemark.Text = "备注";
            this.txtRemark.Location = new Point(10, 22);
            this.txtRemark.MaxLength = 50;
            this.txtRemark.Size = new Size(120, 21);
            this.btnAddRemark.Location = new Point(136, 20);
            this.btnAddRemark.Size = new Size(64, 25);
            this.btnAddRemark.Text = "添加";
            this.btnAddRemark.Click += new EventHandler(this.btnAddRemark_Click);
            this.lstRemarks.ItemHeight = 12;
            this.lstRemarks.Location = new Point(10, 52);
            this.lstRemarks.Size = new Size(190, 172);
            this.btnDeleteRemark.Location = new Point(136, 234);
            this.btnDeleteRemark.Size = new Size(64, 25);
            this.btnDeleteRemark.Text = "删除";
            this.btnDeleteRemark.Click += new EventHandler(this.btnDeleteRemark_Click);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(292, 293);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(373, 293);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(460, 330);
            this.Controls.Add(this.grpUnit);
            this.Controls.Add(this.grpRemark);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "名目设置";
            this.Load += new EventHandler(this.AddNounForm_Load);
            this.grpUnit.ResumeLayout(false);
            this.grpUnit.PerformLayout();
            this.grpRemark.ResumeLayout(false);
            this.grpRemark.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox grpUnit;
        private TextBox txtUnit;
        private Button btnAddUnit;
        private ListBox lstUnits;
        private Button btnDeleteUnit;
        private GroupBox grpRemark;
        private TextBox txtRemark;
        private Button btnAddRemark;
        private ListBox lstRemarks;
        private Button btnDeleteRemark;
        private Button btnOK;
        private Button btnCancel;
    }
}
