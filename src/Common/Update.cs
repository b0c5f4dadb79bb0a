using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Client;

namespace Common
{
    /// <summary>
    /// 一台更新服务器：主机、根目录、版本文件名、程序包文件名
    /// </summary>
    public class UpdateHostData
    {
        /// <summary>
        /// 主机名（可带端口），如 127.0.0.2:8063
        /// </summary>
        public string HostName { get; set; }
        /// <summary>
        /// 更新文件在主机上的目录，如 /
        /// </summary>
        public string HostRootPath { get; set; }
        /// <summary>
        /// 更新文件目录的完整地址，如 http://127.0.0.2:8063/
        /// </summary>
        public string UpdateWebRootUrl { get; set; }
        /// <summary>
        /// 版本文件名，内容为版本号文字，如 1.0.1
        /// </summary>
        public string UpdateVersionFileName { get; set; }
        /// <summary>
        /// 程序包文件名（zip）
        /// </summary>
        public string UpdateAppFileName { get; set; }
    }

    public enum UpdateVersionState
    {
        /// <summary>
        /// 服务器有新版本
        /// </summary>
        HostNormal,
        /// <summary>
        /// 服务器连不上
        /// </summary>
        HostOff,
        /// <summary>
        /// 本地程序文件不在
        /// </summary>
        LocalLost,
        /// <summary>
        /// 服务器上没有版本文件
        /// </summary>
        HostLost,
        /// <summary>
        /// 本地版本不比服务器旧
        /// </summary>
        LocalNew,
        /// <summary>
        /// 版本文件内容无法识别
        /// </summary>
        UnKnown
    }

    public static class MyFileHostHelper
    {
        /// <summary>
        /// 为给定的服务器创建助手（只用这一台服务器）
        /// </summary>
        public static List<MyFileHostAssistant> CreateAssistant(UpdateHostData hostData)
        {
            return new List<MyFileHostAssistant> { new MyFileHostAssistant(hostData) };
        }
    }

    /// <summary>
    /// 与一台更新服务器对比版本、下载程序包
    /// </summary>
    public class MyFileHostAssistant
    {
        public MyFileHostAssistant(UpdateHostData hostData)
        {
            HostData = hostData;
            string root = string.IsNullOrEmpty(hostData.UpdateWebRootUrl)
                ? "http://" + hostData.HostName + (hostData.HostRootPath ?? "/")
                : hostData.UpdateWebRootUrl;
            HostRootPath = root.EndsWith("/") ? root : root + "/";
            DirectoryVersion = Application.StartupPath;
        }

        public UpdateHostData HostData { get; private set; }

        /// <summary>
        /// 更新文件目录的完整地址，以 / 结尾
        /// </summary>
        public string HostRootPath { get; private set; }

        /// <summary>
        /// 程序包文件名
        /// </summary>
        public string AppName
        {
            get { return HostData.UpdateAppFileName; }
        }

        /// <summary>
        /// 服务器上的版本（CheckServer 之后）
        /// </summary>
        public string HostVersion { get; private set; }

        /// <summary>
        /// 本机程序的版本（CheckServer 之后）
        /// </summary>
        public string LocalVersion { get; private set; }

        /// <summary>
        /// 要更新的程序目录
        /// </summary>
        public string DirectoryVersion { get; private set; }

        public UpdateVersionState CheckServer()
        {
            string program = typeof(MyFileHostAssistant).Assembly.Location;
            if (!File.Exists(program))
                return UpdateVersionState.LocalLost;
            Version local = AssemblyName.GetAssemblyName(program).Version;
            LocalVersion = local.ToString();

            string text;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(HostRootPath + HostData.UpdateVersionFileName);
                request.Timeout = Helper.HTTP_TIMEOUT;
                request.ReadWriteTimeout = Helper.HTTP_TIMEOUT;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                    return UpdateVersionState.HostLost;
                return UpdateVersionState.HostOff;
            }

            HostVersion = text.Trim().Trim('\uFEFF').Split('\r', '\n')[0].Trim();
            Version host;
            if (!Version.TryParse(HostVersion, out host))
                return UpdateVersionState.UnKnown;
            return Normalize(host) > Normalize(local) ? UpdateVersionState.HostNormal : UpdateVersionState.LocalNew;
        }

        /// <summary>
        /// 下载文件到 localPath（目录不在时创建）
        /// </summary>
        public void DownloadFile(string url, string localPath)
        {
            string directory = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }

        /// <summary>
        /// 1.0.1 与 1.0.1.0 视为同一版本
        /// </summary>
        private static Version Normalize(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }

    public static class NVersion
    {
        /// <summary>
        /// 把下载的程序包（zip）解压到程序目录，ProductConfigInitor.UPDATE_UPDATE_IGNORE_PATH 中的路径不动
        /// </summary>
        public static void UpdateProgram(string directoryVersion, string fileName)
        {
            string root = Path.GetFullPath(directoryVersion).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive zip = new ZipArchive(File.OpenRead(fileName), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string name = entry.FullName.Replace('\\', '/');
                    if (IsIgnored(name))
                        continue;
                    string target = Path.GetFullPath(Path.Combine(root, name));
                    // 只写到程序目录之内
                    if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (name.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(target))
                    {
                        // 正在运行的程序文件不能覆盖，但可以改名：旧文件改为 .old 后再写新文件
                        string old = target + ".old";
                        if (File.Exists(old))
                            File.Delete(old);
                        File.Move(target, old);
                    }
                    using (Stream input = entry.Open())
                    using (FileStream output = File.Create(target))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        private static bool IsIgnored(string name)
        {
            return ProductConfigInitor.UPDATE_UPDATE_IGNORE_PATH.Any(path =>
            {
                string ignore = path.Replace('\\', '/').TrimEnd('/');
                return name.TrimEnd('/').Equals(ignore, StringComparison.OrdinalIgnoreCase)
                    || name.StartsWith(ignore + "/", StringComparison.OrdinalIgnoreCase);
            });
        }
    }
}
