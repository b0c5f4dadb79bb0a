/*
 * Program-wide services. ProgramInfo and UserName expose the program version and the current user.
 * InitializeSystem makes an automatic database backup and prunes old ones. SerialNo builds the
 * next receipt number from the configured prefix and the saved receipts. HansCaculate turns an
 * amount into Chinese uppercase money text. DbBackup copies the main database to and from
 * timestamped backup files. SerialNo and HansCaculate are shared through static readonly instances
 * on SystemApp.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    /// <summary>
    /// 程序级的功能：启动初始化、退出、编号、大写金额
    /// </summary>
    public static partial class SystemApp
    {
        public static FileVersionInfo ProgramInfo
        {
            // Reads the version resource from the assembly file on every access; nothing is
            // cached.
            get { return FileVersionInfo.GetVersionInfo(typeof(SystemApp).Assembly.Location); }
        }

        public static string UserName
        {
            // Returns an empty string, not null, before anyone has logged in.
            get { return ClientContent.CurrentUser == null ? "" : ClientContent.CurrentUser.Name; }
        }

        public static readonly SerialNo SerialNo = new SerialNo();

        public static readonly HansCaculate HansCaculate = new HansCaculate();

        /// <summary>
        /// 主窗口打开时：按设置自动备份一次数据库
        /// </summary>
        public static void InitializeSystem()
        {
            // Automatic backup runs only when a backup folder is configured.
            if (!string.IsNullOrEmpty(CustomConfig.DbBackupDir))
            {
                try
                {
                    DbBackup.Backup(CustomConfig.DbBackupDir);
                    // Pruning runs after the new backup, so the fresh copy counts toward the
                    // limits. If a setting is unset, the defaults are 5 copies and 30 days.
                    DbBackup.Prune(CustomConfig.DbBackupDir, CustomConfig.DbBackupSaveCount ?? 5, CustomConfig.DbBackupSaveDays ?? 30);
                }
                catch (Exception ex)
                {
                    // Backup errors go to the global handler and are not rethrown, so opening the
                    // main window carries on.
                    GlobalException.CatchException(ex);
                }
            }
        }

        public static void ExitSystem()
        {
            Environment.Exit(0);
        }
    }

    /// <summary>
    /// 收据编号：前缀 + 日期（可选）+ 接着已保存收据的三位序号
    /// </summary>
    public class SerialNo
    {
        public string GetNextSerialNo()
        {
            // The prefix is the configured text plus, when enabled, today's date as yyyyMMdd. This
            // whole prefix is also the key used to look up earlier numbers.
            string prefix = (CustomConfig.NoPreString ?? "") + (CustomConfig.NoPreDateTime ? DateTime.Now.ToString("yyyyMMdd") : "");
            // Takes the part of each found number after the prefix. A part that yields no number
            // counts as 0, and 0 is used when nothing is found. Example: prefix "A" with A007 and
            // A012 gives last = 12.
            int last = EntityHelper.CreateHelper().FindRecordNos(prefix)
                .Select(no => no.Substring(prefix.Length).GetMyNullableInt() ?? 0)
                .DefaultIfEmpty(0).Max();
            // Continuing the example, 13 is formatted as "013", giving A013. The 000 format pads
            // to three digits but never shortens, so 1000 stays four digits.
            return prefix + (last + 1).ToString("000");
        }

        public string ReCreate()
        {
            return GetNextSerialNo();
        }
    }

    [Flags]
    public enum HansStrategies
    {
        None = 0,
        /// <summary>
        /// 整元金额后加“整”
        /// </summary>
        整 = 1
    }

    public class HansCaculateParament
    {
        public TextBox TextBox { get; set; }
        public HansStrategies Strategies { get; set; }
        public TextBox AmountChinese { get; set; }
    }

    /// <summary>
    /// 金额转中文大写
    /// </summary>
    public class HansCaculate
    {
        private const string DIGITS = "零壹贰叁肆伍陆柒捌玖";
        private const string UNITS = "元拾佰仟万拾佰仟亿拾佰仟";

        public void DoHandler(HansCaculateParament parament)
        {
            double amount;
            // If the text is not a number, the uppercase field is cleared and no error is shown.
            parament.AmountChinese.Text = double.TryParse(parament.TextBox.Text.Trim(), out amount)
                ? ToChinese(amount, parament.Strategies)
                : "";
        }

        public static string ToChinese(double amount, HansStrategies strategies)
        {
            // The work is done in whole fen. The absolute value is scaled by 100 and rounded half
            // away from zero, so 1005.3 becomes 100530 fen, which is 1005 yuan, 3 jiao and 0 fen.
            // The sign comes back only as the 负 prefix.
            long fen = (long)Math.Round(Math.Abs(amount) * 100, MidpointRounding.AwayFromZero);
            long yuan = fen / 100;
            int jiao = (int)(fen / 10 % 10);
            int cent = (int)(fen % 10);
            StringBuilder text = new StringBuilder(amount < 0 ? "负" : "");
            if (yuan > 0)
            {
                string digits = yuan.ToString();
                // zero remembers a run of skipped 0 digits, so a single 零 can be written before
                // the next non-zero digit. section records whether the current four-digit group
                // (元, 万 or 亿) wrote any digit, so an all-zero group gets no group unit.
                bool zero = false, section = false;
                for (int i = 0; i < digits.Length; i++)
                {
                    int place = digits.Length - 1 - i;
                    int d = digits[i] - '0';
                    if (d == 0)
                        zero = true;
                    else
                    {
                        // At most one 零 is written for a run of zeros between non-zero digits.
                        // Example: 1005 writes 壹仟, marks zeros at places 2 and 1, then writes 零伍.
                        if (zero && text.Length > 0)
                            text.Append('零');
                        zero = false;
                        section = true;
                        text.Append(DIGITS[d]);
                        // Digits inside a group get 拾, 佰 or 仟. The group unit at place 0, 4 or 8
                        // is added by the check below, after the digit.
                        if (place % 4 != 0)
                            text.Append(UNITS[place]);
                    }
                    // 元 at place 0 is written even when the last group is all zeros. Example:
                    // 100000 writes 壹拾, then 万 at place 4 because that group had a digit, skips
                    // places 3 to 1, and adds 元, giving 壹拾万元.
                    if (place % 4 == 0 && (section || place == 0))
                    {
                        text.Append(UNITS[place]);
                        section = false;
                    }
                }
            }
            // Whole amounts: zero yuan gives 零元整. Otherwise 整 is added only when the 整 flag is
            // set, so 壹拾万元 becomes 壹拾万元整.
            if (jiao == 0 && cent == 0)
                return yuan == 0 ? "零元整" : text + ((strategies & HansStrategies.整) != 0 ? "整" : "");
            // When jiao is zero but there are fen after a yuan part, a 零 is inserted. So 5.07
            // gives 伍元零柒分, while 0.07 gives only 柒分.
            if (jiao > 0)
                text.Append(DIGITS[jiao]).Append('角');
            else if (yuan > 0)
                text.Append('零');
            if (cent > 0)
                text.Append(DIGITS[cent]).Append('分');
            return text.ToString();
        }
    }

    /// <summary>
    /// 主数据库的备份与还原
    /// </summary>
    public static class DbBackup
    {
        public static string Backup(string dir)
        {
            Directory.CreateDirectory(dir);
            // The millisecond timestamp keeps the names apart and fits the data_*.db3 pattern that
            // Prune looks for. An existing file with the same name is overwritten.
            string file = Path.Combine(dir, "data_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".db3");
            File.Copy(ClientContent.MainDataBase, file, true);
            return file;
        }

        public static void Restore(string file)
        {
            // 先确认所选文件能以本程序的密码打开、并有收据表，再替换当前数据库
            new SqliteDb(file, ProductConfigInitor.DATABASE_PASSWORD).ExecuteScalar("SELECT COUNT(*) FROM records");
            // If the probe query throws, the exception propagates and the current database is
            // never overwritten.
            File.Copy(file, ClientContent.MainDataBase, true);
            ProductConfigInitor.SetDatabase(ClientContent.MainDataBase);
        }

        /// <summary>
        /// 只保留最新的 count 个备份，删除 days 天以前的备份
        /// </summary>
        public static void Prune(string dir, int count, int days)
        {
            // Sorted newest first by last write time, so index i is the (i+1)-th newest backup.
            FileInfo[] files = new DirectoryInfo(dir).GetFiles("data_*.db3").OrderByDescending(f => f.LastWriteTime).ToArray();
            for (int i = 0; i < files.Length; i++)
            {
                // A file is deleted if it falls outside the newest count or is older than days.
                // Example: with count 5, days 30 and seven files, the sixth and seventh are
                // deleted, plus any of the first five older than 30 days.
                if (i >= count || files[i].LastWriteTime < DateTime.Now.AddDays(-days))
                    files[i].Delete();
            }
        }
    }
}
