/*
 * SignIn drives the real login dialog. Once the dialog is shown, it fills name and password and
 * presses OK; if the dialog did not close with OK, it queues a Cancel so ShowDialog returns. The
 * texts TestEnv.Answer gathers during the run come back joined by '|' for the tests to search.
 */
using System.Linq;
using System.Windows.Forms;
using Client;
using Entity;
using Xunit;

namespace ReceiptExpert.Tests
{
    public class LoginTests
    {
        internal static DialogResult SignIn(string name, string password, out string message)
        {
            TestEnv.Open();
            using (frmLogin form = new frmLogin())
            {
                form.Shown += delegate
                {
                    TestEnv.Field<TextBox>(form, "txtUserName").Text = name;
                    TestEnv.Field<TextBox>(form, "txtPassword").Text = password;
                    TestEnv.Field<Button>(form, "btnOK").PerformClick();
                    // BeginInvoke runs the Cancel after this handler and the OK click have
                    // finished, so a refused login still ends the modal loop instead of leaving
                    // the test waiting.
                    if (form.DialogResult != DialogResult.OK)
                        form.BeginInvoke((MethodInvoker)delegate { form.DialogResult = DialogResult.Cancel; });
                };
                DialogResult result = DialogResult.None;
                message = string.Join("|", TestEnv.Answer(() => result = form.ShowDialog()));
                return result;
            }
        }

        [Fact]
        public void RightPasswordSignsInAndRecordsTheLogin()
        {
            string message;
            Assert.Equal(DialogResult.OK, SignIn("admin", "admin", out message));
            Assert.Equal("admin", ClientContent.CurrentUser.Name);
            Assert.Equal("admin", Config.GetValue("LastLoginAccount"));
            Assert.Equal("admin", EntityHelper.CreateHelper().FindLastIndex().UserName);
        }

        [Fact]
        public void WrongPasswordOrEmptyNameIsRefused()
        {
            string message;
            // The refusal reason reaches the caller only through the gathered message text, which
            // is searched for 密码错误 here and 请输入用户名 for the empty name.
            Assert.Equal(DialogResult.Cancel, SignIn("admin", "wrong", out message));
            Assert.Contains("密码错误", message);
            Assert.Equal(DialogResult.Cancel, SignIn("", "admin", out message));
            Assert.Contains("请输入用户名", message);
        }
    }
}
