/*
 * Modal picker dialog: the title becomes both the window caption and the heading, and the choices
 * fill the combo box. After ShowDialog, User gives the selected choice (empty when none) and
 * Password the trimmed text.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// 选择一项并输入内容的对话框
    /// </summary>
    public partial class ShowDialogForm : Form
    {
        public ShowDialogForm(string title, List<string> choices)
        {
            InitializeComponent();
            Text = title;
            lblTitle.Text = title;
            cmbChoices.Items.AddRange(choices.ToArray());
        }

        /// <summary>
        /// 选中的项
        /// </summary>
        public string User
        {
            get { return cmbChoices.SelectedItem as string ?? ""; }
        }

        /// <summary>
        /// 输入的内容
        /// </summary>
        public string Password
        {
            get { return txtValue.Text.Trim(); }
        }
    }
}
