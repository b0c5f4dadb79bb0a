/*
 * Opens an .xlsx file read-only as an NPOI XSSFWorkbook and keeps it in Current for later use.
 */
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Common
{
    /// <summary>
    /// 打开导出用的 Excel 模板
    /// </summary>
    public static class NpoiWorkbook
    {
        /// <summary>
        /// 最近一次打开的工作簿
        /// </summary>
        public static IWorkbook Current { get; private set; }

        /// <summary>
        /// 文件不存在时返回 null
        /// </summary>
        public static IWorkbook CreateWorkbook(string path)
        {
            // A missing file returns null and leaves Current pointing at the last workbook opened.
            if (!File.Exists(path))
                return null;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                Current = new XSSFWorkbook(stream);
            return Current;
        }
    }
}
