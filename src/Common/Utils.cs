/*
 * Shared helpers: a check for running from the temp folder, list joining, log4net file logging set
 * up on first use with exception handlers built on it, enum Description lookup and a ComboBox
 * refill. Logging is configured on the first GetLogger call, and every exception logged through
 * Log4NetHelper goes under the BasePage logger.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using log4net.Config;

namespace Common
{
    public static class Utils
    {
        /// <summary>
        /// 程序是否在临时目录（如直接从压缩包中）运行
        /// </summary>
        public static bool IsRunInTempPath()
        {
            // Both paths get exactly one trailing separator, so the startup folder matches when it
            // is the temp folder or lies inside it, while C:\TempX does not match C:\Temp.
            string temp = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return (Path.GetFullPath(Application.StartupPath) + Path.DirectorySeparatorChar).StartsWith(temp, StringComparison.OrdinalIgnoreCase);
        }

        public static string Join(List<string> list, string separator)
        {
            return string.Join(separator, list);
        }
    }

    /// <summary>
    /// 日志的归属类型
    /// </summary>
    public class BasePage
    {
    }

    public static class LogHelper
    {
        private static bool configured;

        public static ILog GetLogger(Type type)
        {
            // On the first call only, a file appender writing to logs\error.log under the program
            // folder is built and installed as the root configuration; later calls reuse it.
            if (!configured)
            {
                log4net.Appender.FileAppender appender = new log4net.Appender.FileAppender
                {
                    File = Path.Combine(Application.StartupPath, "logs", "error.log"),
                    AppendToFile = true,
                    Layout = new log4net.Layout.PatternLayout("%date %-5level %logger - %message%newline")
                };
                // log4net appenders built in code need ActivateOptions before they write.
                appender.ActivateOptions();
                BasicConfigurator.Configure(appender);
                configured = true;
            }
            return LogManager.GetLogger(type);
        }

        public static void Error(Type type, string text)
        {
            GetLogger(type).Error(text);
        }
    }

    public static class Log4NetHelper
    {
        public static void Error(Exception ex)
        {
            LogHelper.GetLogger(typeof(BasePage)).Error(ex.Message, ex);
        }
    }

    public static class GlobalException
    {
        /// <summary>
        /// 未处理的异常：记录并提示
        /// </summary>
        public static void Main_Exception(Exception ex)
        {
            if (ex == null)
                return;
            // The error is logged before the dialog appears, so the entry already exists while the
            // modal message waits.
            Log4NetHelper.Error(ex);
            MyMessageBox.ShowError("程序出现错误：" + ex.Message);
        }

        /// <summary>
        /// 可忽略的异常：只记录
        /// </summary>
        public static void CatchException(Exception ex)
        {
            Log4NetHelper.Error(ex);
        }
    }

    /// <summary>
    /// 计费方式
    /// </summary>
    public enum BillingMethod
    {
        [Description("按数量×单价")]
        NotSure,
        [Description("手工填写金额")]
        Manual
    }

    public static class EnumHelper
    {
        public static string GetDescription(Enum value)
        {
            // Looks up the enum field named by the value; without a Description attribute the
            // plain member name is returned.
            DescriptionAttribute attribute = value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault();
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }

    public static class InfoHandlerHelper
    {
        /// <summary>
        /// 免费（单价为 0）的标记值
        /// </summary>
        public const double FreePrice = 0;
    }

    public static class MyHelper
    {
        public static void SetComboBoxSource<T>(ComboBox combo, List<T> list)
        {
            // Clearing the items can reset Text, so the current text is saved and put back
            // afterwards.
            string text = combo.Text;
            combo.Items.Clear();
            combo.Items.AddRange(list.Cast<object>().ToArray());
            combo.Text = text;
        }
    }
}
