/*
 * Holds the client's shared static state. ClientContent keeps prompt texts, the current user, file
 * paths and a list with one entry for each paper size of each installed printer; InitPapers fills
 * that list and GetPapersArray reduces it to distinct printer names, so InitPapers has to run
 * first. CustomConfig exposes stored settings as static properties that read the configs table
 * through Config on first access, then cache the result in a private static field. A null cache
 * field, or -1 for PrintCount, means the value is not loaded yet. Each setter only replaces the
 * cached value, and nothing here writes a changed value back to storage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq.Expressions;
using Entity;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using log4net;
using System.Collections;
using System.Drawing.Printing;
using System.Drawing;
using System.Resources;
using System.Diagnostics;
using System.IO.Compression;
using Newtonsoft.Json;
using System.Drawing.Drawing2D;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Common;
using LitJson;
using PaperSize = System.Drawing.Printing.PaperSize;

namespace Client
{
    /// <summary>
    /// 这个类内的静态对象 可以编辑修改     最终发布到别人电脑的参数
    /// </summary>
    public static partial class ClientContent
    {
        /// <summary>
        /// 非正式用户未注册提示
        /// </summary>
        public static string NoRegMessage = "试用用户无此功能或此版本无此功能！";
        /// <summary>
        /// 无权限提示
        /// </summary>
        public static string NoPermMessage = "您没有权限访问此功能";

        /// <summary>
        /// 打印机纸张列表
        /// </summary>
        public static List<MyClientPaper> ListPapers = null;

        /// <summary>
        /// 当前登录的用户对象
        /// </summary>
        public static MyUser CurrentUser = null;

        /// <summary>
        /// 用户平台 可否访问  在没有远程访问的情况 设置为无效
        /// </summary>
        public static bool WebSiteEnable = true;



        /// <summary>
        /// 数据目录 我的文档\维德打印\
        /// </summary>
        public static string DataDir
        {
            // Recomputed on every read from the current user's documents folder. MainDataBase
            // captures it only once, when the static fields are initialized, so later reads of
            // MainDataBase keep that first path.
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "维德打印");
            }
        }
        /// <summary>
        /// 主数据库名  data.db3
        /// </summary>
        public static string MainDataBase = System.IO.Path.Combine(DataDir, "data.db3");
        /// <summary>
        /// 必须数据库名  Config.db3
        /// </summary>
        public static string ConfigDataBase = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Config.db3");
        /// <summary>
        /// 设置数据库名  Setting.db3
        /// </summary>
        public static string SettingDataBase = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Setting.db3");

        /// <summary>
        /// 解析打印机、纸张信息
        /// </summary>
        public static void InitPapers()
        {
            // A new list replaces any earlier one, so calling InitPapers again rebuilds the list
            // without duplicating entries. It also makes ListPapers non-null, which GetPapersArray
            // depends on.
            ListPapers = new List<MyClientPaper>();

            // The try covers the whole scan, so an exception from any one printer ends the scan
            // for all the printers after it.
            try
            {
                // A single PrintDocument is reused for every printer and disposed once at the end.
                using (PrintDocument pd = new PrintDocument())
                {
                    foreach (string printer in PrinterSettings.InstalledPrinters)
                    {
                        // The name must be set before PaperSizes is read; otherwise the loop would
                        // list the sizes of the previously selected printer.
                        pd.PrinterSettings.PrinterName = printer;
                        // Each printer adds one entry per paper size. Two printers that both offer
                        // A4 therefore give two A4 entries, told apart only by Printer.
                        foreach (PaperSize ps in pd.PrinterSettings.PaperSizes)
                        {
                            // Width and Height are copied as PaperSize reports them, in hundredths
                            // of an inch. Kind and PaperName are kept, so callers can match either
                            // by enum or by display name.
                            MyClientPaper mcp = new MyClientPaper();
                            mcp.Printer = printer;
                            mcp.Kind = ps.Kind;
                            mcp.Width = ps.Width;
                            mcp.Height = ps.Height;
                            mcp.Name = ps.PaperName;
                            ListPapers.Add(mcp);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, with BasePage as the logger type. Entries added before
                // the failure stay in ListPapers, so the list can be partial rather than empty.
                LogHelper.Error(typeof(BasePage), ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 得到打印机打印机纸张列表
        /// </summary>
        /// <returns></returns>
        public static ArrayList GetPapersArray()
        {
            // Collects distinct printer names from ListPapers in the order they are first seen.
            // Iterating a null ListPapers throws, so InitPapers must have run before this.
            ArrayList arr = new ArrayList();
            // Example: entries (P1, A4), (P1, A5), (P2, A4) give [P1, P2]. ArrayList.Contains
            // scans linearly, so the work grows with entries times distinct printers.
            foreach (MyClientPaper ele in ListPapers)
            {
                if (!arr.Contains(ele.Printer))
                {
                    arr.Add(ele.Printer);
                }
            }
            return arr;
        }
    }

    /// <summary>
    /// 配置文件瑞兹
    /// </summary>
    public partial class CustomConfig
    {
        /// <summary>
        /// 服务器的地址  ip端口的组合  爆表前 是可以变化的 集合
        /// </summary>
        private static List<string> updateHosts = null;
        /// <summary>
        /// 授权表
        /// </summary>
        private static List<string> licenses = null;
        /// <summary>
        /// 用户名和密码
        /// </summary>
        private static string lastLoginAccount = null;
        /// <summary>
        /// Has no initializer but still starts as null, the same as the other string caches, so the
        /// lazy load in LastLoginPass works.
        /// </summary>
        private static string lastLoginPass;

        /// <summary>
        /// Nullable so that null can mean not loaded, kept apart from a loaded false.
        /// </summary>
        private static bool? desktopShortcut;

        private static string notUpdatedVersion;
        private static bool? showBeginUse = null;
        /// <summary>
        /// PrintCount uses -1 as its not-loaded marker instead of null. Assigning -1 through the
        /// setter, or loading a stored -1, makes the next read query the table again.
        /// </summary>
        private static int printCount = -1;
        private static string lastRange = null;
        private static string lastCompany = null;
        private static string lastTitle = null;
        private static string lastBottomText = null;
        private static string lastRightText = null;
        private static string lastDateTimeLabel = null;
        private static string lastNoLabel = null;

        private static string lastAmountLabel = null;
         
        private static string lastPayType = null;
        private static string lastPayTypeLabel = null;
        private static string lastCustomerLabel = null;
        private static string lastAmountHansLabel = null;

        private static string lastColNameLabel = null;
        private static string lastColUnitLabel = null;
        private static string lastColCountLabel = null;

        private static string lastColPriceLabel = null;

        private static string lastColAmountLabel = null;
        private static string lastColRemarkLabel = null;

        private static string lastReasonLabel = null;

        private static string lastUnit = null;
        private static string lastUnitLabel = null;
        private static string lastPeople1 = null;
        private static string lastPeople1Label = null;
        private static string lastPeople2 = null;
        private static string lastPeople2Label = null;
        private static string lastPeople3 = null;
        private static string lastPeople3Label = null;
        private static string lastPeople4 = null;
        private static string lastPeople4Label = null;
        private static string lastPeople5 = null;
        private static string lastPeople5Label = null;

        /// <summary>
        /// The int? and bool? caches from here on use null as the not-loaded marker. A loaded 0 or
        /// false is therefore cached and not read again.
        /// </summary>
        private static int? printRowsCount = null;
        private static bool? showTimeWithData = null;

        private static string lastPrinter = null;
        private static string lastPaper = null;
        private static string printAmountColumnType;
        private static string printLogoBase64 = null;
        /// <summary>
        /// Font caches; each is filled from FontFromString the first time its property is read.
        /// </summary>
        private static Font fontCompany = null;
        private static Font fontTitle = null;
        private static Font fontNo = null;
        private static Font fontTableLabel = null;
        private static Font fontTableValue = null;
        private static Font fontOutLabel = null;
        private static Font fontOutValue = null;
        private static Font fontBottomText = null;
        private static Font fontRightText = null;
        /// <summary>
        /// Line width caches. A missing or unparsable stored value becomes 0, not null, so it is
        /// loaded only once.
        /// </summary>
        private static int? lineOutWidth = null;
        private static int? lineInWidth = null;
        private static string noPreString = null;
        private static bool? noPreDateTime = null;
        private static string dbBackupDir = null;
        /// <summary>
        /// Backup limits. Their getters return int? but fill in a default of 5 or 30 on first read.
        /// </summary>
        private static int? dbBackupSaveCount = null;
        private static int? dbBackupSaveDays = null;
        /// <summary>
        /// 是否可以编辑修改打印样式
        /// </summary>
        private static bool? userCanEditPrintStyle = null;
        /// <summary>
        /// 是否可以允许打印新货物
        /// </summary>
        private static bool? userCanPrintNewGoods = null;
        /// <summary>
        /// 是否允许编辑价格打印
        /// </summary>
        private static bool? userCanEditPrintAmount = null;
        /// <summary>
        /// 双击是否显示详情
        /// </summary>
        private static bool? clickShowDetail = null;
        /// <summary>
        /// 是否自动保存客户信息
        /// </summary>
        private static bool? autoSaveCustomer = null;
        /// <summary>
        /// 是否自动保存货物信息
        /// </summary>
        private static bool? autoSaveGoods = null;

        /// <summary>
        /// 服务器的地址  ip端口的组合  爆表前 是可以变化的 集合
        /// </summary>
        public static List<string> UpdateHosts
        {
            get
            {
                // Runs only while updateHosts is null. After that, the list, including one built
                // only from fallbacks, is returned unchanged until the setter replaces it.
                if (updateHosts == null)
                {
                    // The empty list is stored before the network request. If the request throws,
                    // the field is already non-null, and later reads return this list as it stands
                    // without asking again.
                    updateHosts = new List<string>();
                    // A configs row with key GetLocationAction overrides the lookup URL. Without
                    // that row, the built-in default is used.
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='GetLocationAction'");
                    string value = "http://update.example/UpdateHistory/GetLocationAction";
                    if (dt.Rows.Count > 0)
                    {
                        value = dt.Rows[0]["value"].ToString();
                    }
                    // The request runs outside the try, so only the JSON handling below falls back
                    // to the fixed hosts.
                    string result = Common.Helper.GetHttpResponse(value, "");
                    try
                    {
                        // The response is read as a JSON object with IP and Port members. A parse
                        // error or a missing member throws and lands in the catch.
                        JsonData json = JsonMapper.ToObject(result);
                        string ip = json["IP"].ToString();
                        // A loopback address counts as no usable answer. Throwing here sends
                        // control to the catch, which adds only the fixed hosts.
                        if (ip == "127.0.0.1")
                        {
                            throw new Exception("块钱啊");
                        }
                        string port = json["Port"].ToString();
                        // On success the fetched ip:port sits at index 0, ahead of the three fixed
                        // entries, giving four hosts. For example, IP "h" and Port 8080 add
                        // "h:8080" first. The fallback path gives three hosts.
                        updateHosts.Add(ip + ":" + port);
                        updateHosts.Add("203.0.113.1:8063");
                        updateHosts.Add("203.0.113.2:8063");
                        updateHosts.Add("203.0.113.3:8063");
                    }
                    catch (Exception jsonE)
                    {
                        //没有获取到ip 取备用
                        updateHosts.Add("203.0.113.1:8063");
                        updateHosts.Add("203.0.113.2:8063");
                        updateHosts.Add("203.0.113.3:8063");
                    }
                }
                return updateHosts;
            }
            set
            {
                updateHosts = value;
            }
        }

        public static List<string> Licenses
        {
            get
            {
                // Scanned only once. The result, even an empty list, is cached until the setter
                // replaces it.
                if (licenses == null)
                {
                    licenses = new List<string>();
                    // The root folder sits under the all-users application data directory, not
                    // under the per-user DataDir.
                    string appdir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BranoNo"); ;
                    DirectoryInfo directory = new DirectoryInfo(appdir);
                    // A missing root folder gives no children and leaves the list empty instead of
                    // throwing.
                    DirectoryInfo[] children = directory.Exists ? directory.GetDirectories() : null;
                    if (children != null)
                    {
                        for (int i = 0; i < children.Length; i++)
                        {
                            DirectoryInfo dir = children[i];
                            // A subfolder counts only if its name contains a dot and it holds a
                            // book.txt file. For example, "a.b" with book.txt adds "a.b", while
                            // "ab", or "a.b" without the file, is skipped.
                            if (dir.Name.Contains("."))
                            {
                                string bookFile = Path.Combine(appdir, dir.Name, "book.txt");
                                if (File.Exists(bookFile))
                                {
                                    // The folder name itself is stored; book.txt is only checked
                                    // for existence and never read.
                                    licenses.Add(dir.Name);
                                }
                            }
                        }
                    }
                }
                return licenses;
            }
            set
            {
                licenses = value;
            }
        }
        /// <summary>
        /// 用户名
        /// </summary>
        public static string LastLoginAccount
        {
            get
            {
                // Loads the value of the configs row LastLoginAccount. With no row, the field
                // stays null, so the getter returns null and queries again on each later read.
                if (lastLoginAccount == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='LastLoginAccount'");
                    if (dt.Rows.Count > 0)
                    {
                        lastLoginAccount = dt.Rows[0]["value"].ToString();
                    }
                }
                return lastLoginAccount;
            }
            set 
            {
                lastLoginAccount = value; 
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public static string LastLoginPass
        {
            get
            {
                // Same lazy load as LastLoginAccount, using the row LastLoginPass; the stored text
                // is returned exactly as read.
                if (lastLoginPass == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='LastLoginPass'");
                    if (dt.Rows.Count > 0)
                    {
                        lastLoginPass = dt.Rows[0]["value"].ToString();
                    }
                }
                return lastLoginPass;
            }
            set
            {
                lastLoginPass = value;
            }
        }
        public static bool DesktopShortcut
        {
            get
            {
                // True only when a DesktopShortcut row exists and its value is exactly "1". A
                // missing row, "0" or "true" all give false, and that false is cached.
                if (desktopShortcut == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='DesktopShortcut'");
                    bool a = false;
                    if (dt.Rows.Count > 0 && dt.Rows[0]["value"].ToString() == "1")
                    {
                        a = true;
                    }
                    desktopShortcut = a;
                }
                return (bool)desktopShortcut;
            }
            set 
            { 
                desktopShortcut = value;
            }
        }
        /// <summary>
        /// 记录未更新的临时版本
        /// </summary>
        public static string NotUpdatedVersion
        {
            get
            {
                // Like LastLoginAccount: with no row the cache stays null, null is returned, and
                // the table is queried again on the next read.
                if (notUpdatedVersion == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='NotUpdatedVersion'");
                    if (dt.Rows.Count > 0)
                    {
                        notUpdatedVersion = dt.Rows[0]["value"].ToString();
                    }
                }
                return notUpdatedVersion;
            }
            set { notUpdatedVersion = value; }
        }
        /// <summary>
        /// 是否显示更新成功信息
        /// </summary>
        public static bool ShowBeginUse
        {
            get
            {
                // Defaults to true, and becomes false only when a row exists with a value other
                // than "1". No row gives true, "1" gives true, and "0" or "" gives false.
                if (showBeginUse == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='ShowBeginUse'");
                    bool a = true;
                    if (dt.Rows.Count > 0 && dt.Rows[0]["value"].ToString() != "1")
                    {
                        a = false;
                    }
                    showBeginUse = a;
                }
                return (bool)showBeginUse;
            }
            set { showBeginUse = value; }
        }
        /// <summary>
        /// 打印数量
        /// </summary>
        public static int PrintCount
        {
            get
            {
                if (printCount == -1)
                {
                    // The key comes from Config.CONFIG_PAPER_PRINT_COUNT, not from a literal like
                    // the neighbouring getters use.
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='" + Config.CONFIG_PAPER_PRINT_COUNT + "'");
                    if (dt.Rows.Count > 0)
                    {
                        // TryParse writes straight into the cache field. "3" gives 3, while
                        // unparsable text gives 0 and caches it. With no row the field stays -1,
                        // which is returned and triggers a new query on every read.
                        int.TryParse(dt.Rows[0]["value"].ToString(), out printCount);
                    }
                }
                return printCount;
            }
            set { printCount = value; }
        }
        public static string LastRange
        {
            get
            {
                // The plain string settings from here on call Config.GetValue with the property
                // name as the key and cache what comes back. Only null counts as not loaded, so a
                // null result is requested again on the next read.
                if (lastRange == null)
                {
                    lastRange = Config.GetValue("LastRange");
                }
                return lastRange;
            }
            set { lastRange = value; }
        }
        public static string LastCompany
        {
            get
            {
                if (lastCompany == null)
                {
                    // Same pattern with key LastCompany. An empty string result is cached, because
                    // the check is for null only.
                    lastCompany = Config.GetValue("LastCompany");
                }
                return lastCompany;
            }
            set { lastCompany = value; }
        }

        public static string LastTitle
        {
            get
            {
                if (lastTitle == null)
                {
                    // Key LastTitle. Assigning null through the setter forces the next read to
                    // reload from Config.
                    lastTitle = Config.GetValue("LastTitle");
                }
                return lastTitle;
            }
            set { lastTitle = value; }
        }
        public static string LastBottomText
        {
            get
            {
                if (lastBottomText == null)
                {
                    // Key LastBottomText; loaded once per process unless the setter clears it.
                    lastBottomText = Config.GetValue("LastBottomText");

                }
                return lastBottomText;
            }
            set { lastBottomText = value; }
        }
        public static string LastRightText
        {
            get
            {
                if (lastRightText == null)
                {
                    lastRightText = Config.GetValue("LastRightText");

                }
                return lastRightText;
            }
            set { lastRightText = value; }
        }
        public static string LastDateTimeLabel
        {
            get
            {
                if (lastDateTimeLabel == null)
                {
                    // Key LastDateTimeLabel; the cached text is returned as is, with no trimming
                    // or default.
                    lastDateTimeLabel = Config.GetValue("LastDateTimeLabel");

                }
                return lastDateTimeLabel;
            }

            set { lastDateTimeLabel = value; }
        }
        public static string LastNoLabel
        {
            get
            {
                if (lastNoLabel == null)
                {
                    lastNoLabel = Config.GetValue("LastNoLabel");

                }
                return lastNoLabel;
            }

            set { lastNoLabel = value; }
        }
        public static string LastAmountLabel
        {
            get
            {
                if (lastAmountLabel == null)
                {
                    // Key LastAmountLabel; loaded lazily in the same way as the other labels.
                    lastAmountLabel = Config.GetValue("LastAmountLabel");

                }
                return lastAmountLabel;
            }
            set { lastAmountLabel = value; }
        }


        public static string LastPayType
        {
            get
            {
                if (lastPayType == null)
                {
                    // Key LastPayType. This is a stored value, kept apart from its caption in
                    // LastPayTypeLabel.
                    lastPayType = Config.GetValue("LastPayType");

                }
                return lastPayType;
            }
            set { lastPayType = value; }
        }
        public static string LastPayTypeLabel
        {
            get
            {
                if (lastPayTypeLabel == null)
                {
                    lastPayTypeLabel = Config.GetValue("LastPayTypeLabel");

                }
                return lastPayTypeLabel;
            }
            set { lastPayTypeLabel = value; }
        }
        public static string LastCustomerLabel
        {
            get
            {
                if (lastCustomerLabel == null)
                {
                    lastCustomerLabel = Config.GetValue("LastCustomerLabel");

                }
                return lastCustomerLabel;
            }
            set { lastCustomerLabel = value; }
        }
        public static string LastAmountHansLabel
        {
            get
            {
                if (lastAmountHansLabel == null)
                {
                    lastAmountHansLabel = Config.GetValue("LastAmountHansLabel");

                }
                return lastAmountHansLabel;
            }
            set { lastAmountHansLabel = value; }
        }
        public static string LastColNameLabel
        {
            get
            {
                if (lastColNameLabel == null)
                {
                    // The column label settings each use their own key and cache independently, so
                    // reading one does not load the others.
                    lastColNameLabel = Config.GetValue("LastColNameLabel");

                }
                return lastColNameLabel;
            }
            set { lastColNameLabel = value; }
        }
        public static string LastColUnitLabel
        {
            get
            {
                if (lastColUnitLabel == null)
                {
                    lastColUnitLabel = Config.GetValue("LastColUnitLabel");

                }
                return lastColUnitLabel;
            }
            set { lastColUnitLabel = value; }
        }
        public static string LastColCountLabel
        {
            get
            {
                if (lastColCountLabel == null)
                {
                    lastColCountLabel = Config.GetValue("LastColCountLabel");

                }
                return lastColCountLabel;
            }
            set { lastColCountLabel = value; }
        }
        public static string LastColPriceLabel
        {
            get
            {
                if (lastColPriceLabel == null)
                {
                    lastColPriceLabel = Config.GetValue("LastColPriceLabel");

                }
                return lastColPriceLabel;
            }
            set { lastColPriceLabel = value; }
        }
        public static string LastColAmountLabel
        {
            get
            {
                if (lastColAmountLabel == null)
                {
                    lastColAmountLabel = Config.GetValue("LastColAmountLabel");

                }
                return lastColAmountLabel;
            }
            set { lastColAmountLabel = value; }
        }
        public static string LastColRemarkLabel
        {
            get
            {
                if (lastColRemarkLabel == null)
                {
                    lastColRemarkLabel = Config.GetValue("LastColRemarkLabel");

                }
                return lastColRemarkLabel;
            }
            set { lastColRemarkLabel = value; }
        }
        public static string LastReasonLabel
        {
            get
            {
                if (lastReasonLabel == null)
                {
                    lastReasonLabel = Config.GetValue("LastReasonLabel");

                }
                return lastReasonLabel;
            }
            set { lastReasonLabel = value; }
        }
        public static string LastUnit
        {
            get
            {
                if (lastUnit == null)
                {
                    // Key LastUnit; the value is separate from LastUnitLabel, which has its own
                    // key and cache.
                    lastUnit = Config.GetValue("LastUnit");

                }
                return lastUnit;
            }
            set { lastUnit = value; }
        }
        public static string LastUnitLabel
        {
            get
            {
                if (lastUnitLabel == null)
                {
                    lastUnitLabel = Config.GetValue("LastUnitLabel");

                }
                return lastUnitLabel;
            }
            set { lastUnitLabel = value; }
        }
        public static string LastPeople1
        {
            get
            {
                if (lastPeople1 == null)
                {
                    // The five people slots each pair a value (LastPeopleN) with a caption
                    // (LastPeopleNLabel), all ten under separate keys and caches.
                    lastPeople1 = Config.GetValue("LastPeople1");

                }
                return lastPeople1;
            }
            set { lastPeople1 = value; }
        }
        public static string LastPeople1Label
        {
            get
            {
                if (lastPeople1Label == null)
                {
                    lastPeople1Label = Config.GetValue("LastPeople1Label");

                }
                return lastPeople1Label;
            }
            set { lastPeople1Label = value; }
        }
        public static string LastPeople2
        {
            get
            {
                if (lastPeople2 == null)
                {
                    lastPeople2 = Config.GetValue("LastPeople2");

                }
                return lastPeople2;
            }
            set { lastPeople2 = value; }
        }
        public static string LastPeople2Label
        {
            get
            {
                if (lastPeople2Label == null)
                {
                    lastPeople2Label = Config.GetValue("LastPeople2Label");

                }
                return lastPeople2Label;
            }
            set { lastPeople2Label = value; }
        }
        public static string LastPeople3
        {
            get
            {
                if (lastPeople3 == null)
                {
                    lastPeople3 = Config.GetValue("LastPeople3");

                }
                return lastPeople3;
            }
            set { lastPeople3 = value; }
        }
        public static string LastPeople3Label
        {
            get
            {
                if (lastPeople3Label == null)
                {
                    lastPeople3Label = Config.GetValue("LastPeople3Label");

                }
                return lastPeople3Label;
            }
            set { lastPeople3Label = value; }
        }
        public static string LastPeople4
        {
            get
            {
                if (lastPeople4 == null)
                {
                    lastPeople4 = Config.GetValue("LastPeople4");

                }
                return lastPeople4;
            }
            set { lastPeople4 = value; }
        }
        public static string LastPeople4Label
        {
            get
            {
                if (lastPeople4Label == null)
                {
                    lastPeople4Label = Config.GetValue("LastPeople4Label");

                }
                return lastPeople4Label;
            }
            set { lastPeople4Label = value; }
        }
        public static string LastPeople5
        {
            get
            {
                if (lastPeople5 == null)
                {
                    lastPeople5 = Config.GetValue("LastPeople5");

                }
                return lastPeople5;
            }
            set { lastPeople5 = value; }
        }
        public static string LastPeople5Label
        {
            get
            {
                if (lastPeople5Label == null)
                {
                    // Last of the people pairs; same null-only reload rule.
                    lastPeople5Label = Config.GetValue("LastPeople5Label");

                }
                return lastPeople5Label;
            }
            set { lastPeople5Label = value; }
        }
        public static int PrintRowsCount
        {
            get
            {
                if (printRowsCount == null)
                {
                    // Set to 0 before the query so that a missing row yields 0 and is cached.
                    printRowsCount = 0;
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='PrintRowsCount'");
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // "25" yields 25. On parse failure TryParse sets a to 0, so "abc" also
                            // caches 0.
                            int.TryParse(dt.Rows[0]["value"].ToString(), out int a);
                            printRowsCount = a;
                        }
                    }
                }
                return (int)printRowsCount;
            }
            set { printRowsCount = value; }
        }
        /// <summary>
        /// 是否打印时，打印日期、时间
        /// </summary>
        public static bool ShowTimeWithData
        {
            get
            {
                if (showTimeWithData == null)
                {
                    DataTable dt = Config.GetDataTableBySql("select * from configs where key='ShowTimeWithData'");
                    // Defaults to true when no ShowTimeWithData row exists.
                    showTimeWithData = true;
                    if (dt.Rows.Count > 0)
                    {
                        // bool.TryParse accepts only "True" or "False", in any letter case and
                        // allowing surrounding spaces. A stored "1" fails to parse and gives
                        // false, so only boolean text turns this on.
                        bool.TryParse(dt.Rows[0]["value"].ToString(), out bool a);
                        showTimeWithData = a;
                    }
                }
                return (bool)showTimeWithData;
            }
            set { showTimeWithData = value; }
        }
        /// <summary>
        /// 上次使用的打印机
        /// </summary>
        public static string LastPrinter
        {
            get
            {
                if (lastPrinter == null)
                {
                    // Key LastPrinter; the text is returned without checking it against
                    // ClientContent.ListPapers.
                    lastPrinter = Config.GetValue("LastPrinter");

                }
                return lastPrinter;
            }
            set { lastPrinter = value; }
        }

        /// <summary>
        /// 上次使用的纸张
        /// </summary>
        public static string LastPaper
        {
            get
            {
                if (lastPaper == null)
                {
                    // Key LastPaper; cached the same way and just as independent of the installed
                    // printer list.
                    lastPaper = Config.GetValue("LastPaper");

                }
                return lastPaper;
            }
            set { lastPaper = value; }
        }


        /// <summary>
        /// 打印中 金额列打印列类型 分白纸打印1 与 高xx mm 打印列用2 和划掉3polystring =GraphicsPath
        /// </summary>
        public static string PrintAmountColumnType
        {
            get
            {
                if (printAmountColumnType == null)
                {
                    // The key comes from Config.CONFIG_PAPER_PRINT_AMOUNT_TYPE, and the value is
                    // kept as the raw string rather than parsed into a number.
                    printAmountColumnType = Config.GetValue(Config.CONFIG_PAPER_PRINT_AMOUNT_TYPE);
                }
                return printAmountColumnType;
            }
            set { printAmountColumnType = value; }
        }

        /// <summary>
        /// 头部 logo图片的base64数据 由此生成图片打印
        /// </summary>
        public static string PrintLogoBase64
        {
            get
            {
                if (printLogoBase64 == null)
                {
                    // Kept as the raw stored string; no Base64 decoding happens in this getter.
                    printLogoBase64 = Config.GetValue(Config.CONFIG_PAPER_PRINT_LOGO_BASE64);
                }
                return printLogoBase64;
            }
            set { printLogoBase64 = value; }
        }
        /// <summary>
        /// 头部 logo图片的 左起点坐标 单位 mm
        /// </summary>
        public static Point PrintLogoPoint
        {
            get
            {
                // Not cached: each read calls Config.GetValue and parses again. It falls back to
                // (0, 0) when the value is empty or is JSON that is not an array.
                return PointFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_LOGO), new Point(0, 0));
            }
            set { }
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public static Font FontCompany
        {
            get
            {
                if (fontCompany == null)
                {
                    // The stored string for the company font is passed to FontFromString. The
                    // returned Font is cached, and the same instance comes back on later reads
                    // until the setter replaces it.
                    fontCompany = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_COMPANY));
                }
                return fontCompany;
            }
            set { fontCompany = value; }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        public static Font FontTitle
        {
            get
            {
                if (fontTitle == null)
                {
                    // Same caching as FontCompany, using the key Config.CONFIG_PAPER_PRINT_TITLE.
                    fontTitle = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_TITLE));
                }
                return fontTitle;
            }
            set { fontTitle = value; }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        public static Font FontNo
        {
            get
            {
                if (fontNo == null)
                {
                    // Same caching, using the key Config.CONFIG_PAPER_PRINT_NO.
                    fontNo = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_NO));
                }
                return fontNo;
            }
            set { fontNo = value; }
        }

        /// <summary>
        /// 信息行名称
        /// </summary>
        public static Font FontTableLabel
        {
            get
            {
                if (fontTableLabel == null)
                {
                    // Key Config.CONFIG_PAPER_PRINT_TABLE_FONT_LABEL. This cache is kept apart
                    // from FontTableValue, so the two fonts can differ.
                    fontTableLabel = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_TABLE_FONT_LABEL));
                }
                return fontTableLabel;
            }
            set { fontTableLabel = value; }
        }
        /// <summary>
        /// 列表标题行
        /// </summary>
        public static Font FontTableValue
        {
            get
            {
                if (fontTableValue == null)
                {
                    fontTableValue = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_TABLE_FONT_VALUE));
                }
                return fontTableValue;
            }
            set { fontTableValue = value; }
        }
        /// <summary>
        /// 签字行标题
        /// </summary>
        public static Font FontOutLabel
        {
            get
            {
                if (fontOutLabel == null)
                {
                    // Signature-row caption font, from Config.CONFIG_PAPER_PRINT_OUT_FONT_LABEL.
                    fontOutLabel = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_OUT_FONT_LABEL));

                }
                return fontOutLabel;
            }
            set { fontOutLabel = value; }
        }
        /// <summary>
        /// 签字行
        /// </summary>
        public static Font FontOutValue
        {
            get
            {
                if (fontOutValue == null)
                {
                    fontOutValue = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_OUT_FONT_VALUE));

                }
                return fontOutValue;
            }
            set { fontOutValue = value; }
        }
        /// <summary>
        /// 底部辅助单位信息 行
        /// </summary>
        public static Font FontBottomText
        {
            get
            {
                if (fontBottomText == null)
                {
                    // Key Config.CONFIG_PAPER_PRINT_BOTTOM_TEXT. If FontFromString returns null,
                    // the field stays null and is reloaded on the next read.
                    fontBottomText = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_BOTTOM_TEXT));

                }
                return fontBottomText;
            }
            set { fontBottomText = value; }
        }
        /// <summary>
        /// 右侧辅助信息 行
        /// </summary>
        public static Font FontRightText
        {
            get
            {
                if (fontRightText == null)
                {
                    fontRightText = FontFromString(Config.GetValue(Config.CONFIG_PAPER_PRINT_RIGHT_TEXT));

                }
                return fontRightText;
            }
            set { fontRightText = value; }
        }
        /// <summary>
        /// 外线线宽
        /// </summary>
        public static int LineOutWidth
        {
            get
            {
                if (lineOutWidth == null)
                {
                    // Set to 0 first, so a null, empty or unparsable value yields 0 and is cached.
                    // "2" yields 2.
                    lineOutWidth = 0;
                    string value = Config.GetValue(Config.CONFIG_PAPER_PRINT_LINEOUTWIDTH);
                    if (!String.IsNullOrEmpty(value))
                    {
                        int.TryParse(value, out int a);
                        lineOutWidth = a;
                    }

                }
                return (int)lineOutWidth;
            }
            set { lineOutWidth = value; }
        }
        /// <summary>
        /// 内线线宽
        /// </summary>
        public static int LineInWidth
        {
            get
            {
                if (lineInWidth == null)
                {
                    // Same rules as LineOutWidth, under Config.CONFIG_PAPER_PRINT_LINEINWIDTH.
                    lineInWidth = 0;
                    string value = Config.GetValue(Config.CONFIG_PAPER_PRINT_LINEINWIDTH);
                    if (!String.IsNullOrEmpty(value))
                    {
                        int.TryParse(value, out int a);
                        lineInWidth = a;
                    }

                }
                return (int)lineInWidth;
            }
            set { lineInWidth = value; }
        }
        /// <summary>
        /// 单号前缀
        /// </summary>
        public static string NoPreString
        {
            get
            {
                if (noPreString == null)
                {
                    noPreString = Config.GetValue(Config.CONFIG_PAPER_PRINT_PRE_STRING);
                }
                return noPreString;
            }
            set { noPreString = value; }
        }
        /// <summary>
        /// 自动编号时 是否使用日期+
        /// </summary>
        public static bool NoPreDateTime
        {
            get
            {
                if (noPreDateTime == null)
                {
                    string a = Config.GetValue(Config.CONFIG_PAPER_PRINT_PRE_SE_DATE_TIME);
                    // Anything other than exactly "0" means true, including null or empty text, so
                    // this is on unless "0" is stored.
                    noPreDateTime = a != "0";
                }
                return (bool)noPreDateTime;
            }
            set { noPreDateTime = value; }
        }
        /// <summary>
        /// 数据库备份 目录
        /// </summary>
        public static string DbBackupDir
        {
            get
            {
                if (dbBackupDir == null)
                {
                    dbBackupDir = Config.GetValue("dbBackupDir");
                }
                return dbBackupDir;
            }
            set { dbBackupDir = value; }
        }
        /// <summary>
        /// 数据库备份 保存数量限制
        /// </summary>
        public static int? DbBackupSaveCount
        {
            get
            {
                if (dbBackupSaveCount == null)
                {
                    // A default of 5 is kept when the value is null, empty or GetValue throws. A
                    // non-empty value that fails to parse becomes 0, because TryParse sets its out
                    // value to 0.
                    dbBackupSaveCount = 5;
                    try
                    {
                        string value = Config.GetValue("dbBackupSaveCount");
                        if (!String.IsNullOrEmpty(value))
                        {
                            int.TryParse(value, out int a);
                            dbBackupSaveCount = a;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                return dbBackupSaveCount;
            }
            set { dbBackupSaveCount = value; }
        }
        /// <summary>
        /// 数据库备份 保存时间限制
        /// </summary>
        public static int? DbBackupSaveDays
        {
            get
            {
                if (dbBackupSaveDays == null)
                {
                    // A default of 30 is kept under the same conditions as DbBackupSaveCount. "7"
                    // gives 7, and "x" gives 0.
                    dbBackupSaveDays = 30;
                    try
                    {
                        string value = Config.GetValue("dbBackupSaveDays");
                        if (!String.IsNullOrEmpty(value))
                        {
                            int.TryParse(value, out int a);
                            dbBackupSaveDays = a;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                return dbBackupSaveDays;
            }
            set { dbBackupSaveDays = value; }
        }
        /// <summary>
        /// 用户是否可设制打印样式
        /// </summary>
        public static bool UserCanEditPrintStyle
        {
            get
            {
                if (userCanEditPrintStyle == null)
                {
                    // Defaults to false. Only boolean text such as "True" or "true" gives true,
                    // and "1" parses to false. Exceptions from GetValue leave the value false.
                    userCanEditPrintStyle = false;
                    try
                    {
                        string value = Config.GetValue("UserCanEditPrintStyle");
                        if (!String.IsNullOrEmpty(value))
                        {
                            bool.TryParse(value, out bool a);
                            userCanEditPrintStyle = a;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                return (bool)userCanEditPrintStyle;
            }
            set { userCanEditPrintStyle = value; }
        }
        /// <summary>
        /// 用户是否可打印新货物
        /// </summary>
        public static bool UserCanPrintNewGoods
        {
            get
            {
                if (userCanPrintNewGoods == null)
                {
                    // Same rules as UserCanEditPrintStyle: false unless the stored text parses as
                    // a boolean true.
                    userCanPrintNewGoods = false;
                    try
                    {
                        string value = Config.GetValue("UserCanPrintNewGoods");
                        if (!String.IsNullOrEmpty(value))
                        {
                            bool.TryParse(value, out bool a);
                            userCanPrintNewGoods = a;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                return (bool)userCanPrintNewGoods;
            }
            set { userCanPrintNewGoods = value; }
        }
        /// <summary>
        /// 用户是否可编辑打印金额
        /// </summary>
        public static bool UserCanEditPrintAmount
        {
            get
            {
                if (userCanEditPrintAmount == null)
                {
                    // Same parse rules again, with key UserCanEditPrintAmount; a failed read keeps
                    // false.
                    userCanEditPrintAmount = false;
                    try
                    {
                        string value = Config.GetValue("UserCanEditPrintAmount");
                        if (!String.IsNullOrEmpty(value))
                        {
                            bool.TryParse(value, out bool a);
                            userCanEditPrintAmount = a;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
                return (bool)userCanEditPrintAmount;
            }
            set { userCanEditPrintAmount = value; }
        }
        /// <summary>
        /// 用户双击 是否显示 详情
        /// </summary>
        public static bool ClickShowDetail
        {
            get
            {
                if (clickShowDetail == null)
                {
                    clickShowDetail = false;
                    string a = Config.GetValue(Config.CONFIG_NORMAL_CLICK_SHOW_DETAIL);
                    // True unless the stored value is exactly "0", so null or empty also give
                    // true, despite the false assigned just before.
                    clickShowDetail = a != "0";
                }
                return (bool)clickShowDetail;
            }
            set { clickShowDetail = value; }
        }
        /// <summary>
        /// 是否自动保存客户信息
        /// </summary>
        public static bool AutoSaveCustomer
        {
            get
            {
                if (autoSaveCustomer == null)
                {
                    autoSaveCustomer = false;
                    string a = Config.GetValue(Config.CONFIG_NORMAL_AUTO_CUSTOMER);
                    // Same "0"-means-off rule as ClickShowDetail, with key
                    // Config.CONFIG_NORMAL_AUTO_CUSTOMER.
                    autoSaveCustomer = a != "0";
                }
                return (bool)autoSaveCustomer;
            }
            set { autoSaveCustomer = value; }
        }
        /// <summary>
        /// 是否自动保存货物信息
        /// </summary>
        public static bool AutoSaveGoods
        {
            get
            {
                if (autoSaveGoods == null)
                {
                    autoSaveGoods = false;
                    string a = Config.GetValue(Config.CONFIG_NORMAL_AUTO_GOODS);
                    // Same rule again for Config.CONFIG_NORMAL_AUTO_GOODS; only a stored "0"
                    // disables it.
                    autoSaveGoods = a != "0";
                }
                return (bool)autoSaveGoods;
            }
            set { autoSaveGoods = value; }
        }

        /// <summary>
        /// Turns a JSON array such as "[12,30]" into Point(12, 30). Empty input, or a JSON value
        /// that is not an array, returns defaultValue.
        /// </summary>
        private static Point PointFromString(string str, Point defaultValue)
        {
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            else
            {
                // Text that is not valid JSON is not caught here and throws to the caller, for
                // example PrintLogoPoint.
                JsonData data = JsonMapper.ToObject(str);
                if (data.IsArray)
                {
                    // Needs at least two integer elements. The explicit (int) conversions take
                    // data[0] as X and data[1] as Y, and an array with fewer elements throws
                    // instead of falling back.
                    Point p = new Point
                    {
                        X = (int)data[0],
                        Y = (int)data[1]
                    };

                    return p;
                }
                return defaultValue;
            }

        }
    }
}
