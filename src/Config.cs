/*
 * Key-value settings backed by SQLite. LocalConfigProvider.DatabaseSet opens the configs database
 * into Config.Database, after which Config reads and writes single text values under the key names
 * below. LocalSettingProvider keeps a whole ClientConfig as one JSON row in a separate settings
 * table. Each DatabaseSet must run before its class is used, since both read their database field
 * directly.
 */
using System.Data;
using Entity;
using Newtonsoft.Json;

namespace Client
{
    /// <summary>
    /// Config.db3 的 configs(key, value) 表
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Key names stored in the key column of configs; values are kept as text and read back
        /// with GetValue.
        /// </summary>
        public const string CONFIG_NORMAL_AUTO_CUSTOMER = "NormalAutoCustomer";
        public const string CONFIG_NORMAL_AUTO_GOODS = "NormalAutoGoods";
        public const string CONFIG_NORMAL_CLICK_SHOW_DETAIL = "NormalClickShowDetail";
        public const string CONFIG_PAPER_PRINT_AMOUNT_TYPE = "PaperPrintAmountType";
        public const string CONFIG_PAPER_PRINT_BOTTOM_TEXT = "PaperPrintBottomText";
        public const string CONFIG_PAPER_PRINT_COMPANY = "PaperPrintCompany";
        public const string CONFIG_PAPER_PRINT_COUNT = "PaperPrintCount";
        public const string CONFIG_PAPER_PRINT_LINEINWIDTH = "PaperPrintLineInWidth";
        public const string CONFIG_PAPER_PRINT_LINEOUTWIDTH = "PaperPrintLineOutWidth";
        public const string CONFIG_PAPER_PRINT_LOGO = "PaperPrintLogo";
        public const string CONFIG_PAPER_PRINT_LOGO_BASE64 = "PaperPrintLogoBase64";
        public const string CONFIG_PAPER_PRINT_NO = "PaperPrintNo";
        public const string CONFIG_PAPER_PRINT_OUT_FONT_LABEL = "PaperPrintOutFontLabel";
        public const string CONFIG_PAPER_PRINT_OUT_FONT_VALUE = "PaperPrintOutFontValue";
        public const string CONFIG_PAPER_PRINT_PRE_SE_DATE_TIME = "PaperPrintPreSeDateTime";
        public const string CONFIG_PAPER_PRINT_PRE_STRING = "PaperPrintPreString";
        public const string CONFIG_PAPER_PRINT_RIGHT_TEXT = "PaperPrintRightText";
        public const string CONFIG_PAPER_PRINT_TABLE_FONT_LABEL = "PaperPrintTableFontLabel";
        public const string CONFIG_PAPER_PRINT_TABLE_FONT_VALUE = "PaperPrintTableFontValue";
        public const string CONFIG_PAPER_PRINT_TITLE = "PaperPrintTitle";

        /// <summary>
        /// Set only by LocalConfigProvider.DatabaseSet.
        /// </summary>
        internal static SqliteDb Database;

        public static DataTable GetDataTableBySql(string sql)
        {
            // Runs the given SQL unchanged against the configs database.
            return Database.Query(sql);
        }

        /// <summary>
        /// 没有该项时返回 null
        /// </summary>
        public static string GetValue(string key)
        {
            object value = Database.ExecuteScalar("SELECT value FROM configs WHERE key = @p0", key);
            // A null scalar maps to null; anything else is returned as its text.
            return value == null ? null : value.ToString();
        }

        public static void SetValue(string key, string value)
        {
            // key is the primary key, so this either adds a new key or overwrites the old value,
            // keeping one row per key.
            Database.ExecuteNonQuery("INSERT OR REPLACE INTO configs (key, value) VALUES (@p0, @p1)", key, value);
        }
    }

    public static class LocalConfigProvider
    {
        public static void DatabaseSet(string path, string password)
        {
            Config.Database = SqliteDb.Open(path, password, "CREATE TABLE IF NOT EXISTS configs (key TEXT PRIMARY KEY, value TEXT);");
        }
    }

    /// <summary>
    /// Setting.db3：ClientContent.CONFIG 以 JSON 保存在 settings 表
    /// </summary>
    public static class LocalSettingProvider
    {
        private static SqliteDb database;

        public static void DatabaseSet(string path, string password)
        {
            database = SqliteDb.Open(path, password, "CREATE TABLE IF NOT EXISTS settings (key TEXT PRIMARY KEY, value TEXT);");
        }

        public static ClientConfig Load()
        {
            object value = database.ExecuteScalar("SELECT value FROM settings WHERE key = 'CONFIG'");
            // With no saved row, a new ClientConfig with its defaults is returned; otherwise the
            // stored JSON is deserialized.
            return value == null ? new ClientConfig() : JsonConvert.DeserializeObject<ClientConfig>(value.ToString());
        }

        public static void Save(ClientConfig config)
        {
            // Always writes the row named CONFIG, replacing the previous JSON in full.
            database.ExecuteNonQuery("INSERT OR REPLACE INTO settings (key, value) VALUES ('CONFIG', @p0)", JsonConvert.SerializeObject(config));
        }
    }
}
