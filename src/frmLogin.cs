/*
 * Login dialog. It prefills the last account name and checks the entered name and password against
 * the stored user. On success it makes that user current, saves the name as the last login, adds a
 * login entry and closes with OK.
 */
using System;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    /// <summary>
    /// 用户登录
    /// </summary>
    public partial class frmLogin : Form
    {
        public frmLogin()
        {
            InitializeComponent();
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            // If an account is already filled in, focus starts in the password box.
            txtUserName.Text = CustomConfig.LastLoginAccount ?? "";
            if (txtUserName.Text.Length > 0)
                ActiveControl = txtPassword;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string name = txtUserName.Text.Trim();
            if (name.Length == 0)
            {
                MyMessageBox.ShowError("请输入用户名");
                txtUserName.Focus();
                return;
            }
            MyUser user = EntityHelper.CreateHelper().FindUser(name);
            if (user == null)
            {
                MyMessageBox.ShowError("用户【" + name + "】不存在");
                txtUserName.Focus();
                return;
            }
            // The name is trimmed before lookup, but the password is compared exactly as typed.
            if (user.Password != txtPassword.Text)
            {
                MyMessageBox.ShowError("密码错误，请重新输入");
                txtPassword.SelectAll();
                txtPassword.Focus();
                return;
            }
            ClientContent.CurrentUser = user;
            CustomConfig.LastLoginAccount = name;
            Config.SetValue("LastLoginAccount", name);
            EntityHelper.CreateHelper().AddLoginIndex(name);
            // Setting DialogResult closes the modal form, so a caller that gets OK can rely on
            // CurrentUser being set.
            DialogResult = DialogResult.OK;
        }
    }
}
