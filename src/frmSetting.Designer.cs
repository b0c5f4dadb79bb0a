using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class frmSetting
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
            this.lblNoPreString = new Label();
            this.txtNoPreString = new TextBox();
            this.chkNoPreDateTime = new CheckBox();
            this.lblUpdateHostUrls = new Label();
            this.txtUpdateHostUrls = new TextBox();
            this.lblGetLocationAction = new Label();
            this.txtGetLocationAction = new TextBox();
            this.lblLicenseServer = new Label();
            this.txtLicenseServer = new TextBox();
            this.btnSave = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblNoPreString.AutoSize = true;
            this.lblNoPreString.Location = new Point(12, 16);
            this.lblNoPreString.Size = new Size(65, 12);
            this.lblNoPreString.Text = "单号前缀：";
            this.txtNoPreString.Location = new Point(130, 12);
            this.txtNoPreString.Size = new Size(278, 21);
            this.chkNoPreDateTime.AutoSize = true;
            this.chkNoPreDateTime.Location = new Point(130, 42);
            this.chkNoPreDateTime.Size = new Size(216, 16);
            this.chkNoPreDateTime.Text = "自动编号时在前缀后加上日期";
            this.lblUpdateHostUrls.AutoSize = true;
            this.lblUpdateHostUrls.Location = new Point(12, 74);
            this.lblUpdateHostUrls.Size = new Size(101, 24);
            this.lblUpdateHostUrls.Text = "更新服务器地址：\r\n（每行一个）";
            this.txtUpdateHostUrls.AcceptsReturn = true;
            this.txtUpdateHostUrls.Location = new Point(130, 70);
            this.txtUpdateHostUrls.Multiline = true;
            this.txtUpdateHostUrls.ScrollBars = ScrollBars.Vertical;
            this.txtUpdateHostUrls.Size = new Size(278, 80);
            this.txtUpdateHostUrls.WordWrap = false;
            this.lblGetLocationAction.AutoSize = true;
            this.lblGetLocationAction.Location = new Point(12, 166);
            this.lblGetLocationAction.Size = new Size(101, 12);
            this.lblGetLocationAction.Text = "服务器查询地址：";
            this.txtGetLocationAction.Location = new Point(130, 162);
            this.txtGetLocationAction.Size = new Size(278, 21);
            this.lblLicenseServer.AutoSize = true;
            this.lblLicenseServer.Location = new Point(12, 198);
            this.lblLicenseServer.Size = new Size(101, 12);
            this.lblLicenseServer.Text = "授权服务器地址：";
            this.txtLicenseServer.Location = new Point(130, 194);
            this.txtLicenseServer.Size = new Size(278, 21);
            this.btnSave.Location = new Point(252, 234);
            this.btnSave.Size = new Size(75, 25);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(333, 234);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(420, 271);
            this.Controls.Add(this.lblNoPreString);
            this.Controls.Add(this.txtNoPreString);
            this.Controls.Add(this.chkNoPreDateTime);
            this.Controls.Add(this.lblUpdateHostUrls);
            this.Controls.Add(this.txtUpdateHostUrls);
            this.Controls.Add(this.lblGetLocationAction);
            this.Controls.Add(this.txtGetLocationAction);
            this.Controls.Add(this.lblLicenseServer);
            this.Controls.Add(this.txtLicenseServer);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "其他设置";
            this.Load += new EventHandler(this.frmSetting_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblNoPreString;
        private TextBox txtNoPreString;
        private CheckBox chkNoPreDateTime;
        private Label lblUpdateHostUrls;
        private TextBox txtUpdateHostUrls;
        private Label lblGetLocationAction;
        private TextBox txtGetLocationAction;
        private Label lblLicenseServer;
        private TextBox txtLicenseServer;
        private Button btnSave;
        private Button btnCancel;
    }
}
