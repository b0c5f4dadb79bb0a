/*
 * Holds fixed product settings and opens the main database. The license prefixes and update hosts
 * are derived from PRODUCT_ID. Init hands the main database path and the shared password to the
 * entity layer; the startup code uses the same password for the config and setting databases.
 */
using Common;
using System.Collections.Generic;

namespace Client
{
    public static class ProductConfigInitor
    {
        public static int LICENSE_MAX_COUNT = 1;

        public static readonly string DATABASE_PASSWORD = "<DATABASE_PASSWORD>";

        public static readonly string PRODUCT_ID = "1007";

        public static readonly string PRODUCT_CODE = "PRD_ReceiptExpert";

        /// <summary>
        /// Static initializers run in textual order, so PRODUCT_ID must stay above this line. As
        /// written the prefix is "1007_"; if this line were moved above PRODUCT_ID, the id would
        /// still be null here and the prefix would format to "_".
        /// </summary>
        public static readonly string LICENSE_PRE_PC = string.Format("{0}_", ProductConfigInitor.PRODUCT_ID);

        public static readonly string LICENSE_PRE_USB = string.Format("{0}_USB_", ProductConfigInitor.PRODUCT_ID);

        public static readonly List<string> UPDATE_UPDATE_IGNORE_PATH = new List<string>
        {
            "Licencses",
            "config_prd_cw.ini"
        };

        /// <summary>
        /// Eight candidate update hosts, each built from PRODUCT_ID; some end with a slash and some
        /// do not.
        /// </summary>
        public static List<string> UPDATE_HOST_URL = new List<string>
        {
            string.Format("http://down.{0}.update-a.example/", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://{0}.update-a.example", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://{0}.update-b.example", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://down.{0}.update-b.example", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://d.{0}.update-a.example", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://d.{0}.update-b.example", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://cw.update-a.example/d{0}/", ProductConfigInitor.PRODUCT_ID),
            string.Format("http://src.jb51.net/aspx_other/d{0}", ProductConfigInitor.PRODUCT_ID)
        };

        /// <summary>
        /// 打开（首次创建）主数据库
        /// </summary>
        public static void Init()
        {
            SetDatabase(ClientContent.MainDataBase);
        }

        public static void SetDatabase(string path)
        {
            Entity.EntityHelper.DatabaseSet(path, DATABASE_PASSWORD);
        }
    }
}
