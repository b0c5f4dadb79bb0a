using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace Client
{
    /// <summary>
    /// 更新服务器地址：ClientContent.CONFIG.UpdateHostUrls 的第一行，
    /// 可以是完整地址（http://主机/目录/）或 ip:端口
    /// </summary>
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

        /// <summary>
        /// 主机名（可带端口）
        /// </summary>
        public string Host { get; private set; }
        /// <summary>
        /// 更新文件在主机上的目录，以 / 结尾
        /// </summary>
        public string RootPath { get; private set; }
        /// <summary>
        /// 更新文件目录的完整地址
        /// </summary>
        public string WebUrl { get; private set; }
        public string VersionFile { get; private set; }
        public string AppFile { get; private set; }
    }

    public static partial class SystemApp
    {
        /// <summary>
        /// 当前设置中的第一台更新服务器
        /// </summary>
        public static UpdateWebInfo UpdateWeb
        {
            get
            {
                string first = (ClientContent.CONFIG.UpdateHostUrls ?? "")
                    .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(o => o.Trim())
                    .FirstOrDefault(o => o != "");
                return new UpdateWebInfo(first);
            }
        }

        /// <summary>
        /// 监视程序目录下 DownLoads 中的程序包文件
        /// </summary>
        public static FileSystemWatcher UpdateFileWatcher { get; private set; }

        /// <summary>
        /// 建立 DownLoads 目录，并监视其中名为 hostData.UpdateAppFileName 的文件
        /// </summary>
        public static void InitializeFileSystemWatcher(UpdateHostData hostData)
        {
            string directory = Path.Combine(Application.StartupPath, "DownLoads");
            Directory.CreateDirectory(directory);
            if (UpdateFileWatcher != null)
                UpdateFileWatcher.Dispose();
            UpdateFileWatcher = new FileSystemWatcher(directory, hostData.UpdateAppFileName)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size,
                EnableRaisingEvents = true
            };
        }

        /// <summary>
        /// 输入注册码，交给授权服务器注册；被拒绝时显示拒绝的原因
        /// </summary>
        public static void InputRegister(string name)
        {
            string code;
            using (InputBox box = new InputBox { Text = name + " - 请输入注册码", MaxLength = 64 })
            {
                if (box.ShowDialog() != DialogResult.OK)
                    return;
                code = box.Value.GetMyText();
            }
            if (code.IsDoNOE())
            {
                MyMessageBox.ShowError("注册码不能为空");
                return;
            }
            string message;
            if (LicenseHelper.Instance.Register(name, code, out message))
                MyMessageBox.ShowInformation("注册成功，请重新启动程序。");
            else
                MyMessageBox.ShowError("注册失败：" + message);
        }
    }
}
