using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Client;
using Newtonsoft.Json.Linq;

namespace Common
{
    public class MyLicense
    {
        /// <summary>
        /// 授权码，没有时为空字符串
        /// </summary>
        public string License { get; set; }
    }

    /// <summary>
    /// 授权客户端：向授权服务器（configs 表 LicenseServer，默认 http://127.0.0.1:8062/）查询、注册。
    /// 服务器以 JSON {"Result": true/false, "License": "...", "Message": "..."} 回答；连不上也算拒绝
    /// </summary>
    public class LicenseHelper
    {
        public const string DEFAULT_LICENSE_SERVER = "http://127.0.0.1:8062/";

        private static readonly LicenseHelper instance = new LicenseHelper();

        public static LicenseHelper Instance
        {
            get { return instance; }
        }

        private LicenseHelper()
        {
        }

        /// <summary>
        /// 本机保存的本产品授权（CustomConfig.Licenses 中第一个本产品前缀的授权）
        /// </summary>
        public MyLicense CurrentLicense
        {
            get
            {
                string license = CustomConfig.Licenses.FirstOrDefault(o =>
                    o.StartsWith(ProductConfigInitor.LICENSE_PRE_PC) || o.StartsWith(ProductConfigInitor.LICENSE_PRE_USB));
                return new MyLicense { License = license ?? "" };
            }
        }

        public string LicenseServer
        {
            get
            {
                string server = Config.GetValue("LicenseServer");
                return string.IsNullOrEmpty(server) ? DEFAULT_LICENSE_SERVER : server;
            }
        }

        /// <summary>
        /// 询问服务器本机授权是否已被更换；更换时 newLicense 为新的授权码
        /// </summary>
        public bool LicenseChange(out string newLicense)
        {
            newLicense = "";
            string license = CurrentLicense.License;
            if (license.IsDoNOE())
                return false;
            string message;
            JObject answer = Ask("change", license, "", "", out message);
            if (answer == null)
                return false;
            newLicense = (string)answer["License"] ?? "";
            return true;
        }

        /// <summary>
        /// 用注册码注册；服务器同意时保存它发来的授权，否则 message 为拒绝的原因
        /// </summary>
        public bool Register(string name, string code, out string message)
        {
            JObject answer = Ask("register", CurrentLicense.License, name, code, out message);
            if (answer == null)
                return false;
            string license = (string)answer["License"] ?? "";
            if (license.IsDoNOE())
            {
                message = "授权服务器没有发来授权";
                return false;
            }
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BranoNo", license);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "book.txt"), code);
            CustomConfig.Licenses.Add(license);
            return true;
        }

        /// <summary>
        /// 服务器同意时返回它的回答，否则返回 null 并给出原因
        /// </summary>
        private JObject Ask(string action, string license, string name, string code, out string message)
        {
            Dictionary<string, string> data = new Dictionary<string, string>
            {
                { "action", action },
                { "productId", ProductConfigInitor.PRODUCT_ID },
                { "licensePre", ProductConfigInitor.LICENSE_PRE_PC },
                { "maxCount", ProductConfigInitor.LICENSE_MAX_COUNT.ToString() },
                { "license", license },
                { "name", name },
                { "code", code },
                { "machine", Environment.MachineName }
            };
            string postData = string.Join("&", data.Select(o => o.Key + "=" + Uri.EscapeDataString(o.Value ?? "")));
            string result = Helper.GetHttpResponse(LicenseServer, postData);
            if (result.IsDoNOE())
            {
                message = "无法连接授权服务器";
                return null;
            }
            JObject answer;
            try
            {
                answer = JObject.Parse(result);
            }
            catch (Exception)
            {
                message = "授权服务器的回答无法识别";
                return null;
            }
            message = (string)answer["Message"] ?? "";
            if (answer["Result"] == null || answer["Result"].Type != JTokenType.Boolean || !(bool)answer["Result"])
            {
                if (message.IsDoNOE())
                    message = "授权服务器拒绝了请求";
                return null;
            }
            return answer;
        }
    }
}
