/*
 * Drives the update and registration code end to end. The first two tests launch a Python HTTP
 * server script from the repository, each on its own fixed local port, and kill it in finally. The
 * first test walks CheckServer through HostOff, HostLost, LocalNew and HostNormal by starting the
 * server and rewriting version.txt, then downloads the archive and applies it with
 * NVersion.UpdateProgram. The third test clicks the registration menu item of a main window and
 * answers its dialogs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Client;
using Common;
using Xunit;

namespace ReceiptExpert.Tests
{
    /// <summary>
    /// The update client against the update-server stand-in (stubs/update_server.py), started
    /// here on its own port over a folder of the test's own.
    /// </summary>
    public class UpdateTests
    {
        /// <summary>
        /// Resolves to the folder five levels above the test output folder; the server script and
        /// its application folder are addressed relative to it.
        /// </summary>
        private static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        private static Process StartServer(int port, string root)
        {
            Process server = Process.Start(new ProcessStartInfo("python3", string.Format("stubs/update_server.py --port {0} --root \"{1}\" --app-dir \"{2}\"", port, root, Path.Combine(Repo, "stubs/update/ReceiptExpert"))) { WorkingDirectory = Repo, UseShellExecute = false });
            // Waits a fixed 1.5 s for the script to start listening before any request is made.
            Thread.Sleep(1500);
            return server;
        }

        private static MyFileHostAssistant Assistant(int port)
        {
            // Single throws unless CreateAssistant yields exactly one assistant for the one host
            // described here.
            return MyFileHostHelper.CreateAssistant(new UpdateHostData
            {
                HostName = "127.0.0.1:" + port,
                HostRootPath = "/",
                UpdateWebRootUrl = "http://127.0.0.1:" + port + "/",
                UpdateVersionFileName = "version.txt",
                UpdateAppFileName = "ReceiptExpert.zip"
            }).Single();
        }

        [Fact]
        public void EachUpdateStateAndTheDownload()
        {
            TestEnv.Open();
            string root = Path.Combine(TestEnv.Dir, "update-root");
            Directory.CreateDirectory(root);
            // Nothing listens on 18071 before the server starts, which gives HostOff. Once the
            // server is up but the root has no version.txt, the result is HostLost.
            Assert.Equal(UpdateVersionState.HostOff, Assistant(18071).CheckServer());
            Process server = StartServer(18071, root);
            try
            {
                Assert.Equal(UpdateVersionState.HostLost, Assistant(18071).CheckServer());
                // "0.9" must compare as older than the running program (LocalNew) and "9.9.9" as
                // newer (HostNormal), so the program's version has to lie between them.
                File.WriteAllText(Path.Combine(root, "version.txt"), "0.9");
                Assert.Equal(UpdateVersionState.LocalNew, Assistant(18071).CheckServer());
                File.WriteAllText(Path.Combine(root, "version.txt"), "9.9.9");
                MyFileHostAssistant assistant = Assistant(18071);
                Assert.Equal(UpdateVersionState.HostNormal, assistant.CheckServer());
                string zip = Path.Combine(TestEnv.Dir, "DownLoads", assistant.AppName);
                assistant.DownloadFile(assistant.HostRootPath + assistant.AppName, zip);
                string program = Path.Combine(TestEnv.Dir, "program");
                Directory.CreateDirectory(program);
                // The local config file written before updating must survive UpdateProgram
                // unchanged, while the archive's notes file is added and no Licencses folder
                // appears.
                File.WriteAllText(Path.Combine(program, "config_prd_cw.ini"), "local");
                NVersion.UpdateProgram(program, zip);
                Assert.True(File.Exists(Path.Combine(program, "更新说明.txt")));
                Assert.Equal("local", File.ReadAllText(Path.Combine(program, "config_prd_cw.ini")));
                Assert.False(Directory.Exists(Path.Combine(program, "Licencses")));
            }
            finally
            {
                // Killing the server in finally frees the port even when an assertion fails.
                server.Kill();
            }
        }

        [Fact]
        public void HostLookupRaisesTheNewHosts()
        {
            TestEnv.Open();
            Process server = StartServer(18072, Path.Combine(Repo, "stubs/update"));
            try
            {
                // The test only points the lookup at the local server and clears UpdateHosts.
                // OnGetNewHosts must then be raised within 10 s, or WaitOne returns false and the
                // test fails.
                Config.SetValue("GetLocationAction", "http://127.0.0.1:18072/GetLocationAction");
                CustomConfig.UpdateHosts = null;
                List<string> hosts = null;
                using (ManualResetEvent got = new ManualResetEvent(false))
                {
                    Behavior.Instance.OnGetNewHosts += delegate (List<string> newhosts)
                    {
                        // hosts is written on the raising thread; Set and WaitOne order that write
                        // before the read after the wait.
                        hosts = newhosts;
                        got.Set();
                    };
                    Assert.True(got.WaitOne(10000));
                }
                Assert.Equal("127.0.0.2:18072", hosts[0]);
            }
            finally
            {
                server.Kill();
                // The lookup URL is cleared again so that later code does not query a server that
                // has been killed.
                Config.SetValue("GetLocationAction", "");
            }
        }

        [Fact]
        public void RegistrationIsRefused()
        {
            using (MainWindow main = new MainWindow())
            {
                // The private click handler is invoked by reflection with the form as sender. Each
                // dialog it opens is answered OK, and an InputBox first receives the code.
                string messages = string.Join("|", TestEnv.Answer(() => TestEnv.Call(main.Form, "tsmi注册_Click", main.Form, EventArgs.Empty), dialog =>
                {
                    if (dialog is InputBox box)
                        box.Value = "1007_TEST_CODE";
                    dialog.DialogResult = DialogResult.OK;
                }));
                // The joined dialog texts must contain the refusal message, and LicenseHelper must
                // report no licence change afterwards.
                Assert.Contains("注册失败", messages);
                string license;
                Assert.False(LicenseHelper.Instance.LicenseChange(out license));
            }
        }
    }
}
