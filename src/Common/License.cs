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
        // 没有时为空字符串
        public string License { get; set; }
    }

    // 服务器回答 JSON {"Result": true/false, "License": "...", "Message": "..."}；连不上也算拒绝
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

        // 询问服务器本机授权是否已被更换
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
