using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class AddGoodsForm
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
            this.lblGoods = new Label();
            this.txtGoods = new TextBox();
            this.btnAdd = new Button();
            this.lstGoods = new ListBox();
            this.btnDelete = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblGoods.AutoSize = true;
            this.lblGoods.Location = new Point(12, 16);
            this.lblGoods.Size = new Size(65, 12);
            this.lblGoods.Text = "产品名称：";
            this.txtGoods.Location = new Point(83, 12);
            this.txtGoods.MaxLength = 50;
            this.txtGoods.Size = new Size(170, 21);
            this.btnAdd.Location = new Point(261, 10);
            this.btnAdd.Size = new Size(64, 25);
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.lstGoods.ItemHeight = 12;
            this.lstGoods.Location = new Point(14, 44);
            this.lstGoods.Size = new Size(239, 220);
            this.btnDelete.Location = new Point(261, 44);
            this.btnDelete.Size = new Size(64, 25);
            this.btnDelete.Text = "删除";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(169, 278);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(250, 278);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(337, 315);
            this.Controls.Add(this.lblGoods);
            this.Controls.Add(this.txtGoods);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lstGoods);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "产品设置";
            this.Load += new EventHandler(this.AddGoodsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblGoods;
        private TextBox txtGoods;
        private Button btnAdd;
        private ListBox lstGoods;
        private Button btnDelete;
        private Button btnOK;
        private Button btnCancel;
    }
}
