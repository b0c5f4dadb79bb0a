using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class frmLogin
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
            this.lblUserName = new Label();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new Point(30, 27);
            this.lblUserName.Size = new Size(53, 12);
            this.lblUserName.Text = "用户名：";
            this.txtUserName.Location = new Point(95, 23);
            this.txtUserName.MaxLength = 50;
            this.txtUserName.Size = new Size(170, 21);
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(30, 63);
            this.lblPassword.Size = new Size(53, 12);
            this.lblPassword.Text = "密  码：";
            this.txtPassword.Location = new Point(95, 59);
            this.txtPassword.MaxLength = 50;
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(170, 21);
            this.btnOK.Location = new Point(95, 102);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "登录";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(190, 102);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(300, 145);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.Load += new EventHandler(this.frmLogin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
    }
}
