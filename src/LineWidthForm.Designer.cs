using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Client
{
    partial class LineWidthForm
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
            this.lblLineWidth = new Label();
            this.numLineWidth = new NumericUpDown();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numLineWidth)).BeginInit();
            this.SuspendLayout();
            this.lblLineWidth.AutoSize = true;
            this.lblLineWidth.Location = new Point(20, 24);
            this.lblLineWidth.Size = new Size(65, 12);
            this.lblLineWidth.Text = "线条粗细：";
            this.numLineWidth.Location = new Point(100, 20);
            this.numLineWidth.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numLineWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numLineWidth.Size = new Size(80, 21);
            this.numLineWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(32, 62);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.Text = "确定";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(117, 62);
            this.btnCancel.Size = new Size(75, 25);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(224, 101);
            this.Controls.Add(this.lblLineWidth);
            this.Controls.Add(this.numLineWidth);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "线条粗细";
            ((System.ComponentModel.ISupportInitialize)(this.numLineWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label lblLineWidth;
        private NumericUpDown numLineWidth;
        private Button btnOK;
        private Button btnCancel;
    }
}
