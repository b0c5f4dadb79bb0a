/*
 * Checks a web host for a newer program version and installs an update package.
 * MyFileHostAssistant builds the host's base URL from UpdateHostData. CheckServer compares the
 * version text file on the host with the version of the assembly holding this class, and
 * DownloadFile saves a remote file locally. NVersion.UpdateProgram then unpacks a zip into the
 * program directory, skipping configured paths and moving aside each file it replaces. HostVersion
 * and LocalVersion are only filled in once CheckServer has run.
 */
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
    public class UpdateHostData
    {
        // 如 127.0.0.2:8063
        public string HostName { get; set; }
        // 主机上的目录，如 /
        public string HostRootPath { get; set; }
        // 如 http://127.0.0.2:8063/
        public string UpdateWebRootUrl { get; set; }
        // 内容为版本号，如 1.0.1
        public string UpdateVersionFileName { get; set; }
        public string UpdateAppFileName { get; set; }
    }

    public enum UpdateVersionState
    {
        // 服务器有新版本
        HostNormal,
        /// <summary>
        /// Any failure other than a 404 reply while fetching the version file.
        /// </summary>
        HostOff,
        /// <summary>
        /// The assembly file containing this class was not found on disk.
        /// </summary>
        LocalLost,
        // 服务器上没有版本文件
        HostLost,
        // 本地版本不比服务器旧
        LocalNew,
        // 版本文件内容无法识别
        UnKnown
    }

    public static class MyFileHostHelper
    {
        public static List<MyFileHostAssistant> CreateAssistant(UpdateHostData hostData)
        {
            return new List<MyFileHostAssistant> { new MyFileHostAssistant(hostData) };
        }
    }

    public class MyFileHostAssistant
    {
        public MyFileHostAssistant(UpdateHostData hostData)
        {
            HostData = hostData;
            string root = string.IsNullOrEmpty(hostData.UpdateWebRootUrl)
                ? "http://" + hostData.HostName + (hostData.HostRootPath ?? "/")
                : hostData.UpdateWebRootUrl;
            // A trailing slash is ensured so the version file name can be appended directly;
            // .../app becomes .../app/.
            HostRootPath = root.EndsWith("/") ? root : root + "/";
            DirectoryVersion = Application.StartupPath;
        }

        public UpdateHostData HostData { get; private set; }

        public string HostRootPath { get; private set; }

        public string AppName
        {
            get { return HostData.UpdateAppFileName; }
        }

        // HostVersion、LocalVersion 在 CheckServer 之后才有值
        public string HostVersion { get; private set; }

        public string LocalVersion { get; private set; }

        // 要更新的程序目录
        public string DirectoryVersion { get; private set; }

        public UpdateVersionState CheckServer()
        {
            string program = typeof(MyFileHostAssistant).Assembly.Location;
            // An empty Location, as for an assembly loaded from bytes, also fails this check.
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
                // Only a 404 reply means the file is absent; timeouts, refused connections and
                // other status codes all count as the host being off. Exceptions other than
                // WebException are not caught here.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                    return UpdateVersionState.HostLost;
                return UpdateVersionState.HostOff;
            }

            // Keeps only the first line, with spaces and a leading byte-order mark removed, so
            // "1.0.2\r\nnotes" yields 1.0.2.
            HostVersion = text.Trim().Trim('\uFEFF').Split('\r', '\n')[0].Trim();
            Version host;
            if (!Version.TryParse(HostVersion, out host))
                return UpdateVersionState.UnKnown;
            // Only a strictly greater host version reports an update; equal versions give
            // LocalNew.
            return Normalize(host) > Normalize(local) ? UpdateVersionState.HostNormal : UpdateVersionState.LocalNew;
        }

        public void DownloadFile(string url, string localPath)
        {
            string directory = Path.GetDirectoryName(localPath);
            // Path.GetDirectoryName is empty for a bare file name; in that case no folder is
            // created and the file is written to the current directory.
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            using (WebClient client = new WebClient())
            {
                client.DownloadFile(url, localPath);
            }
        }

        // 1.0.1 与 1.0.1.0 视为同一版本
        private static Version Normalize(Version version)
        {
            // Version stores a missing Build or Revision as -1; turning it into 0 keeps 1.0.1
            // (revision -1) from comparing lower than 1.0.1.0.
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }

    public static class NVersion
    {
        // 解压到程序目录，跳过 UPDATE_UPDATE_IGNORE_PATH 中的路径
        public static void UpdateProgram(string directoryVersion, string fileName)
        {
            // The root ends in exactly one separator, so the prefix test below does not let C:\App
            // match C:\AppOld.
            string root = Path.GetFullPath(directoryVersion).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive zip = new ZipArchive(File.OpenRead(fileName), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    // Backslashes are turned into slashes, so ignore matching and the folder test
                    // below see a single format.
                    string name = entry.FullName.Replace('\\', '/');
                    if (IsIgnored(name))
                        continue;
                    // An entry that resolves outside the root, such as one using "..", is skipped
                    // without raising an error.
                    string target = Path.GetFullPath(Path.Combine(root, name));
                    // 只写到程序目录之内
                    if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // A name ending in a slash is a folder entry with no content.
                    if (name.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(target))
                    {
                        // 运行中的文件不能覆盖但可以改名：先改为 .old 再写新文件
                        string old = target + ".old";
                        // Only one backup is kept: a .old left from an earlier update is deleted
                        // first.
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
                // Matches the ignored path itself or anything beneath it, ignoring case: "config"
                // covers "config/a.json" but not "configs/a.json".
                return name.TrimEnd('/').Equals(ignore, StringComparison.OrdinalIgnoreCase)
                    || name.StartsWith(ignore + "/", StringComparison.OrdinalIgnoreCase);
            });
        }
    }
}
