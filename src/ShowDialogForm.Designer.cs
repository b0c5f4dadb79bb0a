using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class ShowDialogForm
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
            this.lblTitle = new Label();
            this.lblChoices = new Label();
            this.cmbChoices = new ComboBox();
            this.lblValue = new Label();
            this.txtValue = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Size = new Size(336, 20);
            this.lblTitle.Text = "请选择";
            this.lblChoices.AutoSize = true;
            this.lblChoices.Location = new Point(12, 46);
            this.lblChoices.Size = new Size(65, 12);
            this.lblChoices.Text = "导出方式：";
            this.cmbChoices.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbChoices.Location = new Point(90, 42);
            this.cmbChoices.Size = new Size(258, 20);
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new Point(12, 80);
            this.lblValue.Size = new Size(65, 12);
            this.lblValue.Text = "客户名称：";
            this.txtValue.Location = new Point(90, 76);
            this.txtValue.Size = new Size(258, 21);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(192, 114);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(273, 114);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 151);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblChoices);
            this.Controls.Add(this.cmbChoices);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "请选择";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblTitle;
        private Label lblChoices;
        private ComboBox cmbChoices;
        private Label lblValue;
        private TextBox txtValue;
        private Button btnOK;
        private Button btnCancel;
    }
}
