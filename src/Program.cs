/*
 * Starts the desktop client. After an optional delay it allows only one running instance per
 * product name, warns when run from a temporary folder, opens the config, setting and main
 * databases, and loads the paper list. It then routes unhandled exceptions to GlobalException. A
 * detected license change ends with a restart notice; otherwise the login dialog decides whether
 * the main form runs.
 */
using Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Client
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                // Each "/startSleep:N" argument, matched case-insensitively, sleeps N milliseconds
                // before anything else runs. For example, "/startSleep:3000" waits three seconds;
                // several such arguments add up, and a non-numeric N is ignored.
                foreach (string arg in args)
                {
                    string startSleep = "/startSleep:";
                    if (arg.StartsWith(startSleep, StringComparison.CurrentCultureIgnoreCase))
                    {
                        int milliseconds;
                        if (int.TryParse(arg.Substring(startSleep.Length), out milliseconds))
                        {
                            Thread.Sleep(milliseconds);
                        }
                    }
                }
                bool createdNew = false;
                // The product-named mutex is held for the whole using block, which encloses
                // Application.Run, so a second launch sees createdNew false for as long as the
                // first instance runs.
                using (Mutex mutex = new Mutex(true, Application.ProductName, out createdNew))
                {
                    if (!createdNew)
                    {
                        MessageBox.Show("程序正在运行中，不能再启动第二个......", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        if (Utils.IsRunInTempPath() && !MessageUtil.ConfirmYesNo("您所运行此程序的位置是缓存目录，此方式启动程序极有可能导致文件丢失。\r\n建议把此程序解压到我的文档以及桌面以外的其它位置，然后重新启动。\r\n您确定要继续运行吗？"))
                        {
                            return;
                        }
                        try
                        {
                            // Steps run in this order: config and setting databases, the license
                            // list, then the main database and the paper list. A failure at any
                            // step skips the rest and goes to the catch below.
                            LocalConfigProvider.DatabaseSet(ClientContent.ConfigDataBase, ProductConfigInitor.DATABASE_PASSWORD);
                            LocalSettingProvider.DatabaseSet(ClientContent.SettingDataBase, ProductConfigInitor.DATABASE_PASSWORD);
                            List<string> licenses = CustomConfig.Licenses;
                            ProductConfigInitor.Init();
                            ClientContent.InitPapers();
                        }
                        catch (Exception exception)
                        {
                            // Only a message containing "integrity check", compared in lower case,
                            // counts as a damaged database. The user may start the repair tool
                            // from the program folder, or a help page when the tool is missing,
                            // and the process exits either way after a 500 ms pause.
                            if (exception.Message.ToLower().Contains("integrity check"))
                            {
                                string message = "程序数据库文件好像已经损坏，无法启动......\r\n\r\n请先使用\"打印专家数据库修复工具.exe\"进行恢复，然后重新启动本程序。";
                                if (MessageUtil.ConfirmYesNo(message))
                                {
                                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "打印专家数据库修复工具.exe");
                                    if (File.Exists(path))
                                    {
                                        System.Diagnostics.Process.Start(path);
                                    }
                                    else
                                    {
                                        System.Diagnostics.Process.Start("http://help.update-a.example/archive/2013/07/22/3204784.html");
                                    }
                                }
                                Thread.Sleep(500);
                                Environment.Exit(0);
                                return;
                            }
                            // Any other startup error goes to the outer catch, which reports it
                            // and exits.
                            throw;
                        }
                        // This try guards only the subscription itself, not exceptions raised
                        // later inside the handler.
                        try
                        {
                            Behavior.Instance.OnGetNewHosts += delegate (List<string> newhosts)
                            {
                                // The new hosts are stored one per line, joined with CRLF, and
                                // saved at once.
                                ClientContent.CONFIG.UpdateHostUrls = Common.Utils.Join(newhosts, "\r\n");
                                ClientContent.CONFIG.Save();
                            };
                        }
                        catch (Exception hostException)
                        {
                            MessageUtil.ShowError("获取更新服务器失败：" + hostException.Message + Environment.NewLine + hostException.StackTrace);
                        }
                        // This is set before the login and main forms are created, because
                        // WinForms accepts the mode only before its first window exists.
                        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                        Application.ThreadException += delegate (object sender, ThreadExceptionEventArgs e)
                        {
                            GlobalException.Main_Exception(e.Exception);
                        };
                        AppDomain.CurrentDomain.UnhandledException += delegate (object sender, UnhandledExceptionEventArgs e)
                        {
                            // ExceptionObject need not be an Exception; in that case the as cast
                            // passes null.
                            GlobalException.Main_Exception(e.ExceptionObject as Exception);
                        };
                        string newLicense = "";
                        if (LicenseHelper.Instance.LicenseChange(out newLicense))
                        {
                            if (!string.IsNullOrEmpty(newLicense))
                            {
                                // Remove and Add only change the returned list; assigning the list
                                // back to itself is what goes through the Licenses setter.
                                CustomConfig.Licenses.Remove(LicenseHelper.Instance.CurrentLicense.License);
                                CustomConfig.Licenses.Add(newLicense);
                                CustomConfig.Licenses = CustomConfig.Licenses;
                            }
                            // After a license change the main form never starts, and Main returns
                            // once this notice is closed.
                            MessageBox.Show("授权码已修改，请重新启动应用。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            // Cancelling the login ends the process at once; only an OK result
                            // starts the message loop with the main form.
                            if (new frmLogin().ShowDialog() == DialogResult.OK)
                            {
                                Application.Run(new frmMain());
                            }
                            else
                            {
                                Environment.Exit(0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalException.Main_Exception(ex);
                Environment.Exit(0);
            }
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
        }
    }
}
