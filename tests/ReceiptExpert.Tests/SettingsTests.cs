/*
 * Covers users, the number-prefix setting and database backups. Users are added through
 * AddUserForm and then signed in with LoginTests.SignIn. Password changes run tsmi修改密码_Click with
 * each InputBox answered in turn. The prefix setting goes through frmSetting into Config and on
 * into the next receipt number. Backup tests round-trip a receipt through DbBackup and check how
 * opening the main window trims old automatic backups by count and age.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Client;
using Common;
using Entity;
using Xunit;

namespace ReceiptExpert.Tests
{
    public class UserAndSettingTests
    {
        [Fact]
        public void AddedUserSignsIn()
        {
            TestEnv.Open();
            using (AddUserForm form = new AddUserForm())
            {
                form.Show();
                TestEnv.Field<TextBox>(form, "txtName").Text = "会计";
                TestEnv.Field<TextBox>(form, "txtPassword").Text = "k123";
                TestEnv.Field<Button>(form, "btnAdd").PerformClick();
            }
            string message;
            Assert.Equal(DialogResult.OK, LoginTests.SignIn("会计", "k123", out message));
        }

        [Fact]
        public void PasswordChangeNeedsTheOldOne()
        {
            using (MainWindow main = new MainWindow())
            {
                EntityHelper.CreateHelper().SaveUser(new MyUser { Name = "出纳", Password = "old" });
                // The new user is made current so the password handler works on 出纳 and not on
                // admin.
                ClientContent.CurrentUser = EntityHelper.CreateHelper().FindUser("出纳");
                // Each InputBox gets the next value and OK. Once the values run out, and for any
                // other dialog, the answer is Yes.
                Func<string[], string> change = values =>
                {
                    int i = 0;
                    return string.Join("|", TestEnv.Answer(() => TestEnv.Call(main.Form, "tsmi修改密码_Click", main.Form, EventArgs.Empty), dialog =>
                    {
                        if (dialog is InputBox box && i < values.Length)
                        {
                            box.Value = values[i++];
                            dialog.DialogResult = DialogResult.OK;
                        }
                        else
                            dialog.DialogResult = DialogResult.Yes;
                    }));
                };
                // A wrong old password is refused first, then the right one with an empty new
                // password; old followed by new finally stores new.
                Assert.Contains("原密码错误", change(new[] { "bad" }));
                Assert.Contains("新密码不能为空", change(new[] { "old", "" }));
                change(new[] { "old", "new" });
                Assert.Equal("new", EntityHelper.CreateHelper().FindUser("出纳").Password);
            }
        }

        [Fact]
        public void NumberPrefixSettingIsSavedAndUsed()
        {
            using (MainWindow main = new MainWindow())
            using (frmSetting form = new frmSetting())
            {
                form.Show();
                TestEnv.Field<TextBox>(form, "txtNoPreString").Text = "FP";
                // The unticked date part is saved in config as 0.
                TestEnv.Field<CheckBox>(form, "chkNoPreDateTime").Checked = false;
                TestEnv.Field<Button>(form, "btnSave").PerformClick();
                try
                {
                    Assert.Equal("FP", Config.GetValue(Config.CONFIG_PAPER_PRINT_PRE_STRING));
                    Assert.Equal("0", Config.GetValue(Config.CONFIG_PAPER_PRINT_PRE_SE_DATE_TIME));
                    main.Click("btnNew_Click");
                    Assert.StartsWith("FP", main.Text("txtNo"));
                    // With the date part off, the number is FP plus a three-digit count, five
                    // characters in all.
                    Assert.Equal(5, main.Text("txtNo").Length);
                }
                finally
                {
                    // The prefix is cleared in config and on CustomConfig so later tests number
                    // without FP.
                    Config.SetValue(Config.CONFIG_PAPER_PRINT_PRE_STRING, "");
                    CustomConfig.NoPreString = "";
                }
            }
        }
    }

    public class BackupTests
    {
        [Fact]
        public void BackupAndRestoreRoundTrip()
        {
            using (MainWindow main = new MainWindow())
            {
                string no = main.SaveReceipt("备份客户", DateTime.Now, new[] { 1.0, 3 });
                // Backup returns the path of the file it writes under the manual folder, and
                // Restore reads that file back below.
                string file = DbBackup.Backup(Path.Combine(TestEnv.Dir, "manual"));
                string notes = Path.Combine(TestEnv.Dir, "notes.db3");
                File.WriteAllText(notes, "不是数据库");
                // Restoring from a text file must throw and leave the live data as it was.
                Assert.ThrowsAny<Exception>(() => DbBackup.Restore(notes));
                Assert.Equal("备份客户", EntityHelper.CreateHelper().FindRecord(no).Return.Customer);
                EntityHelper.CreateHelper().FindRecord(no).Return.Delete();
                Assert.Null(EntityHelper.CreateHelper().FindRecord(no).Return);
                DbBackup.Restore(file);
                Assert.Equal("备份客户", EntityHelper.CreateHelper().FindRecord(no).Return.Customer);
            }
        }

        [Fact]
        public void AutomaticBackupAtStartKeepsCountAndDays()
        {
            TestEnv.Open();
            string dir = Path.Combine(TestEnv.Dir, "auto");
            Directory.CreateDirectory(dir);
            // Three backups one to three days old and one 40 days old are written empty and
            // back-dated; Do writes each file and hands its path on to SetLastWriteTime.
            for (int i = 1; i <= 3; i++)
                File.SetLastWriteTime(Path.Combine(dir, "data_old" + i + ".db3").Do(f => { File.WriteAllText(f, ""); return f; }), DateTime.Now.AddDays(-i));
            File.SetLastWriteTime(Path.Combine(dir, "data_ancient.db3").Do(f => { File.WriteAllText(f, ""); return f; }), DateTime.Now.AddDays(-40));
            CustomConfig.DbBackupDir = dir;
            CustomConfig.DbBackupSaveCount = 3;
            CustomConfig.DbBackupSaveDays = 30;
            try
            {
                // Opening the main window runs the automatic backup. With count 3 and 30 days,
                // three files remain, the two newest old ones among them, and the 40-day file is
                // gone.
                new MainWindow().Dispose();
                string[] left = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                Assert.Equal(3, left.Length);
                Assert.Contains("data_old1.db3", left);
                Assert.Contains("data_old2.db3", left);
                Assert.DoesNotContain("data_ancient.db3", left);
            }
            finally
            {
                // Only the folder is reset here; DbBackupSaveCount and DbBackupSaveDays keep the
                // values set above.
                CustomConfig.DbBackupDir = "";
            }
        }
    }
}
