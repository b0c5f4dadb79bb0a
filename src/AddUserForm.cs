using System;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    /// <summary>
    /// 用户设置
    /// </summary>
    public partial class AddUserForm : Form
    {
        public AddUserForm()
        {
            InitializeComponent();
        }

        private void AddUserForm_Load(object sender, EventArgs e)
        {
            BindUsers();
        }

        private void BindUsers()
        {
            lstUsers.Items.Clear();
            EntityHelper.CreateHelper().FindUsers().DoItem(user => lstUsers.Items.Add(user.Name));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!MyMessageBox.ShowError(txtName, txtPassword))
                return;
            string name = txtName.Text.Trim();
            if (EntityHelper.CreateHelper().FindUser(name) != null)
            {
                MyMessageBox.ShowError("用户【" + name + "】已存在");
                txtName.Focus();
                return;
            }
            EntityHelper.CreateHelper().SaveUser(new MyUser { Name = name, Password = txtPassword.Text });
            txtName.Clear();
            txtPassword.Clear();
            BindUsers();
            lstUsers.SelectedItem = name;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            string name = lstUsers.SelectedItem as string;
            if (name == null)
            {
                MyMessageBox.ShowError("请选择要删除的用户");
                return;
            }
            if (ClientContent.CurrentUser != null && ClientContent.CurrentUser.Name == name)
            {
                MyMessageBox.ShowError("不能删除当前登录的用户");
                return;
            }
            if (MyMessageBox.ShowQuest("确定要删除用户【" + name + "】吗？") != DialogResult.Yes)
                return;
            EntityHelper.CreateHelper().DeleteUser(name);
            BindUsers();
        }
    }
}
