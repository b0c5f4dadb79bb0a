using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Client
{
    /// <summary>
    /// 金额列样式（与打印对话框下拉框的顺序一致）
    /// </summary>
    public enum AmountColumnStyle
    {
        普通金额列,
        分位金额列
    }

    public class PrintSetting
    {
        public string PrinterName { get; set; }
        public string PaperName { get; set; }
        public bool ShowTime { get; set; } = true;
        public AmountColumnStyle AmountColumnStyle { get; set; }
        public Font TextFont { get; set; } = new Font("宋体", 10.5f);
        public double LineWidth { get; set; } = 1;
        public string CustomLine1 { get; set; } = "";
        public bool ShowPageBorder { get; set; }
        /// <summary>
        /// 纸张边距，单位 1/100 英寸
        /// </summary>
        public Margins Margins { get; set; } = new Margins(30, 30, 30, 30);
    }

    /// <summary>
    /// 保存在 Setting.db3 的客户端设置
    /// </summary>
    public class ClientConfig
    {
        /// <summary>
        /// 更新服务器地址，每行一个
        /// </summary>
        public string UpdateHostUrls { get; set; } = string.Join("\r\n", ProductConfigInitor.UPDATE_HOST_URL);
        public PrintSetting PrintSetting { get; set; } = new PrintSetting();

        public void Save()
        {
            LocalSettingProvider.Save(this);
        }
    }

    public static partial class ClientContent
    {
        private static ClientConfig config;

        public static ClientConfig CONFIG
        {
            get { return config ?? (config = LocalSettingProvider.Load()); }
        }

        /// <summary>
        /// 当前打印机有尺寸的纸张：名称 → 纸张（未安装该打印机时为全部纸张）
        /// </summary>
        public static Dictionary<string, MyClientPaper> Papers
        {
            get
            {
                Dictionary<string, MyClientPaper> papers = new Dictionary<string, MyClientPaper>();
                List<MyClientPaper> list = ListPapers.Where(p => p.Printer == CONFIG.PrintSetting.PrinterName).ToList();
                foreach (MyClientPaper paper in list.Count > 0 ? list : ListPapers)
                {
                    if (paper.Width > 0 && paper.Height > 0 && !papers.ContainsKey(paper.Name))
                        papers.Add(paper.Name, paper);
                }
                return papers;
            }
        }

        /// <summary>
        /// 正在使用的纸张（带保存的边距）：保存的纸张，否则打印机的默认纸张，否则第一种，没有打印机时为 A4
        /// </summary>
        public static MyClientPaper Paper_V_Use
        {
            get
            {
                Dictionary<string, MyClientPaper> papers = Papers;
                MyClientPaper paper;
                if (CONFIG.PrintSetting.PaperName == null || !papers.TryGetValue(CONFIG.PrintSetting.PaperName, out paper))
                {
                    PrinterSettings printer = new PrinterSettings();
                    MyPrinter.SetPrinter(printer, CONFIG.PrintSetting.PrinterName);
                    if (papers.Count == 0 || !papers.TryGetValue(printer.DefaultPageSettings.PaperSize.PaperName, out paper))
                        paper = papers.Values.FirstOrDefault() ?? new MyClientPaper { Name = "A4", Width = 827, Height = 1169 };
                }
                paper.Margins = CONFIG.PrintSetting.Margins;
                return paper;
            }
        }
    }

    public partial class CustomConfig
    {
        /// <summary>
        /// 由保存的文字（如 "宋体, 10.5pt, style=Bold"）得到字体，空时为默认字体
        /// </summary>
        public static Font FontFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
                return new Font("宋体", 10.5f);
            return (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(str);
        }
    }
}
