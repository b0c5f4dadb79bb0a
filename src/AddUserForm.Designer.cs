using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class AddUserForm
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
            this.lstUsers = new ListBox();
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnAdd = new Button();
            this.btnDelete = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lstUsers.ItemHeight = 12;
            this.lstUsers.Location = new Point(12, 12);
            this.lstUsers.Size = new Size(180, 232);
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(208, 16);
            this.lblName.Size = new Size(53, 12);
            this.lblName.Text = "用户名：";
            this.txtName.AccessibleName = "用户名";
            this.txtName.Location = new Point(267, 12);
            this.txtName.MaxLength = 50;
            this.txtName.Size = new Size(121, 21);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(208, 48);
            this.lblPassword.Size = new Size(53, 12);
            this.lblPassword.Text = "密  码：";
            this.txtPassword.AccessibleName = "密码";
            this.txtPassword.Location = new Point(267, 44);
            this.txtPassword.MaxLength = 50;
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(121, 21);
            this.btnAdd.Location = new Point(267, 78);
            this.btnAdd.Size = new Size(121, 25);
            this.btnAdd.Text = "添加用户";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnDelete.Location = new Point(267, 219);
            this.btnDelete.Size = new Size(121, 25);
            this.btnDelete.Text = "删除选中用户";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(232, 260);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(313, 260);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 297);
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "用户设置";
            this.Load += new EventHandler(this.AddUserForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ListBox lstUsers;
        private Label lblName;
        private TextBox txtName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnAdd;
        private Button btnDelete;
        private Button btnOK;
        private Button btnCancel;
    }
}
