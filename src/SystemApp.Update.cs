/*
 * Works out where the update server is and holds other update-related helpers. UpdateWebInfo turns
 * one configured address into a host, a root path and a base URL. SystemApp.UpdateWeb passes it
 * the first non-blank line of the configured host list and builds a new instance on every read.
 * The same partial class also sets up a watcher for downloaded update files in the program's
 * DownLoads folder, and it runs the registration-code prompt.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace Client
{
    // UpdateHostUrls 的第一行：完整地址（http://主机/目录/）或 ip:端口
    public class UpdateWebInfo
    {
        public const string VERSION_FILE = "version.txt";
        public const string APP_FILE = "ReceiptExpert.zip";

        public UpdateWebInfo(string hostUrl)
        {
            string url = (hostUrl ?? "").Trim();
            if (!url.Contains("://"))
                url = "http://" + url;
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Host = uri.Authority;
                // RootPath always ends with a slash, so a file name such as VERSION_FILE can be
                // added directly after it.
                RootPath = uri.AbsolutePath.EndsWith("/") ? uri.AbsolutePath : uri.AbsolutePath + "/";
                WebUrl = uri.Scheme + "://" + Host + RootPath;
            }
            else
            {
                Host = "";
                RootPath = "/";
                WebUrl = "";
            }
            VersionFile = VERSION_FILE;
            AppFile = APP_FILE;
        }

        public string Host { get; private set; }
        public string RootPath { get; private set; }
        public string WebUrl { get; private set; }
        public string VersionFile { get; private set; }
        public string AppFile { get; private set; }
    }

    public static partial class SystemApp
    {
        public static UpdateWebInfo UpdateWeb
        {
            get
            {
                // The setting is split on CR/LF, each line is trimmed, and the first non-empty
                // line is taken. If there is no such line, first is null, and the constructor
                // treats null as an empty string.
                string first = (ClientContent.CONFIG.UpdateHostUrls ?? "")
                    .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(o => o.Trim())
                    .FirstOrDefault(o => o != "");
                return new UpdateWebInfo(first);
            }
        }

        public static FileSystemWatcher UpdateFileWatcher { get; private set; }

        public static void InitializeFileSystemWatcher(UpdateHostData hostData)
        {
            // CreateDirectory does nothing if the DownLoads folder already exists. Any earlier
            // watcher is disposed so only the latest one is active. Handlers attached to the old
            // watcher do not carry over to the new one.
            string directory = Path.Combine(Application.StartupPath, "DownLoads");
            Directory.CreateDirectory(directory);
            if (UpdateFileWatcher != null)
                UpdateFileWatcher.Dispose();
            // Watches only files that match hostData.UpdateAppFileName. It reports name, write and
            // size changes and starts raising events at once.
            UpdateFileWatcher = new FileSystemWatcher(directory, hostData.UpdateAppFileName)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size,
                EnableRaisingEvents = true
            };
        }

        public static void InputRegister(string name)
        {
            string code;
            using (InputBox box = new InputBox { Text = name + " - 请输入注册码", MaxLength = 64 })
            {
                // Cancelling ends the method without a message. The input box is disposed before
                // registration runs.
                if (box.ShowDialog() != DialogResult.OK)
                    return;
                code = box.Value.GetMyText();
            }
            // An empty code is rejected here, so LicenseHelper is never called with it.
            if (code.IsDoNOE())
            {
                MyMessageBox.ShowError("注册码不能为空");
                return;
            }
            string message;
            // On failure, message holds the reason that Register returned, and it is shown after
            // the prefix.
            if (LicenseHelper.Instance.Register(name, code, out message))
                MyMessageBox.ShowInformation("注册成功，请重新启动程序。");
            else
                MyMessageBox.ShowError("注册失败：" + message);
        }
    }
}
