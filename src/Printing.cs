/*
 * Lays out and prints a receipt for a MyPrintRecord with System.Drawing. MyPrinter.PrintRecord
 * builds a PrintDocument, chooses printer, paper and possibly a lower resolution, then attaches a
 * PaintArgs whose SetHandler draws the page. SetHandler reads font, pen width and margins from
 * ClientContent.CONFIG.PrintSetting. Its own nullable properties override the setting's time and
 * amount-column choices. Drawing moves down a running y in hundredths of an inch: title, optional
 * lines, customer and number, date, the table from DrawTable, then three signature fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Common;
using Entity;

namespace Client
{
    // 预览中纸张的缩放方式
    public enum PrintSizeKind
    {
        // 小票据：按实际大小显示，按固定步长缩放
        Stable,
        // 整页纸张：适应窗口显示，按比例缩放
        Scalable
    }

    public static class PrintConst
    {
        // 80 毫米收据纸宽，单位 1/100 英寸
        public const int RECEIPT_WIDTH = 315;
    }

    // 打印机驱动中的纸张名称
    public static class PaperNames
    {
        /// <summary>
        /// IsLaserPrint and IsLabelPaper compare some of these by exact string, so each value must
        /// match the paper name exactly.
        /// </summary>
        public const string Receipt_Tiny_5_5 = "收据 Tiny 5-5";
        public const string Receipt_Tiny_6_5 = "收据 Tiny 6-5";
        public const string Receipt_Tiny_7_11 = "收据 Tiny 7-11";
        public const string Receipt_Tiny_10_8 = "收据 Tiny 10-8";
        public const string Receipt_Mini_3_5 = "收据 Mini 3-5";
        public const string Receipt_Mini_4_8 = "收据 Mini 4-8";
        public const string Receipt_Minor_4_15 = "收据 Minor 4-15";
        public const string RMB_2020_A = "RMB 2020-A";
        public const string Custom_A5 = "A5";
        public const string A5横版 = "A5 横版";
        public const string Custom_240_140 = "240 x 140";
        public const string Receipt_Billing_Unit_9_3 = "收据 开票单位 9-3";
        public const string Receipt_Billing_Unit_11_3 = "收据 开票单位 11-3";
        public const string Receipt_SmallBig_2_5 = "收据 SmallBig 2-5";
        public const string A4纵版 = "A4";
        public const string CodeLaser_3101OR_70 = "CodeLaser 3101OR 70";
        public const string Receipt_Phone_Window_8_4 = "收据 Phone Window 8-4";
        public const string Receipt_650 = "收据 650";
    }

    public static class PrintType
    {
        public static string GetReceiptLabel(MyPrintRecord record)
        {
            return "收据";
        }
    }

    public static class PrintSizeUtil
    {
        public static bool IsLabelPaper()
        {
            // A null name becomes empty. The result is true for the CodeLaser name, any name
            // containing 标签, or Label in any letter case.
            string name = ClientContent.Paper_V_Use.Name ?? "";
            return name == PaperNames.CodeLaser_3101OR_70 || name.Contains("标签") || name.IndexOf("Label", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    public static class PrintHelper
    {
        // 新增（非编辑）模式时为 true
        public static bool PrintOnly { get; set; }
    }

    public static class MyPrinter
    {
        // 针式（LPT）、标签打印机的打印速度，大于 0 为快速打印
        public static int LptSpeed = 1;
        public static int LabelSpeed = 2;

        public static PrintSizeKind GetPrintSizeKind(MyClientPaper paper)
        {
            // Papers no wider than 2.6 receipt widths (about 819 hundredths) are Stable; a width
            // of 827 would be Scalable.
            return paper.Width <= (int)(PrintConst.RECEIPT_WIDTH * 2.6) ? PrintSizeKind.Stable : PrintSizeKind.Scalable;
        }

        // 百分之一英寸 → 预览控件按 1 倍显示时的像素（96 dpi）
        public static double ModeInchToDocument(int hundredthsOfInch)
        {
            // Multiplies by 96/100: a 315-wide receipt becomes 302.4 pixels.
            return hundredthsOfInch * 0.96;
        }

        // 单页纸（不小于 A5）用激光/喷墨打印机打印
        public static bool IsLaserPrint(MyClientPaper paper)
        {
            // Listed sheet kinds return true at once; otherwise the name is checked, then the
            // size.
            switch (paper.Kind)
            {
                case PaperKind.A3:
                case PaperKind.A4:
                case PaperKind.A5:
                case PaperKind.B4:
                case PaperKind.B5:
                case PaperKind.Letter:
                case PaperKind.Legal:
                case PaperKind.Executive:
                    return true;
            }
            string name = paper.Name ?? "";
            if (name == PaperNames.A4纵版 || name == PaperNames.Custom_A5 || name == PaperNames.A5横版 || name.Contains("Letter") || name.Contains("Legal"))
            {
                return true;
            }
            // Size test in either orientation: short side at least 580 and long side at least 820.
            // A 583 by 827 sheet passes portrait or landscape, and a 315-wide receipt never does.
            return Math.Min(paper.Width, paper.Height) >= 580 && Math.Max(paper.Width, paper.Height) >= 820;
        }

        // 未安装的打印机名不能赋值（Mono 下会出错），此时用默认打印机
        public static void SetPrinter(PrinterSettings settings, string printerName)
        {
            // Assigns only a name found among installed printers; otherwise the settings keep the
            // printer they already name.
            if (PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
            {
                settings.PrinterName = printerName;
            }
        }

        public static bool PrintRecord(string printerName, MyClientPaper paper, int printSpeed, MyPrintRecord record, bool showTime, AmountColumnStyle style, bool zero2XingQi)
        {
            // Returns false after showing an error when no printer exists. Any exception during
            // setup or printing is reported the same way, so callers see only the boolean.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MyMessageBox.ShowError("没有安装打印机，无法打印。");
                return false;
            }
            try
            {
                using (PrintDocument document = new PrintDocument())
                {
                    SetPrinter(document.PrinterSettings, printerName);
                    document.DocumentName = PrintType.GetReceiptLabel(record) + " " + record.No;
                    document.DefaultPageSettings.PaperSize = paper.PaperSize;
                    // Each Draft entry replaces the resolution. A Custom entry replaces it only if
                    // its X is positive and lower than the current X, and later entries compare
                    // against whatever was chosen before them.
                    if (printSpeed > 0)
                    {
                        // 快速打印：用草稿质量或最低分辨率
                        foreach (PrinterResolution resolution in document.PrinterSettings.PrinterResolutions)
                        {
                            PrinterResolution current = document.DefaultPageSettings.PrinterResolution;
                            if (resolution.Kind == PrinterResolutionKind.Draft || (resolution.Kind == PrinterResolutionKind.Custom && resolution.X > 0 && resolution.X < current.X))
                            {
                                document.DefaultPageSettings.PrinterResolution = resolution;
                            }
                        }
                    }
                    // Replaces the default controller, which would show a printing status dialog.
                    document.PrintController = new StandardPrintController();
                    // Passing showTime and style explicitly means the saved print settings cannot
                    // override them here; the empty logo name means no logo is drawn.
                    document.PrintPage += new PaintArgs
                    {
                        Record = record,
                        LogoFileFullName = "",
                        Zero2XingQi = zero2XingQi,
                        ShowTime = showTime,
                        AmountColumnStyle = style
                    }.SetHandler;
                    document.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowError("打印失败：" + ex.Message);
                return false;
            }
        }
    }

    // 主窗口预览、打印预览和 MyPrinter.PrintRecord 共用
    public class PaintArgs
    {
        /// <summary>
        /// Places from lowest to highest: index 0 is 分, index 2 is 元 and index 6 is 万. The 14
        /// entries cap how many places DrawTable can use.
        /// </summary>
        private static readonly string[] AmountPlaces = { "分", "角", "元", "十", "百", "千", "万", "十", "百", "千", "亿", "十", "百", "千" };
        private static readonly string[] WeekDays = { "日", "一", "二", "三", "四", "五", "六" };
        private const int MIN_AMOUNT_PLACES = 7;

        public MyPrintRecord Record { get; set; }
        public string LogoFileFullName { get; set; }
        // 日期后加上星期
        public bool Zero2XingQi { get; set; }
        /// <summary>
        /// Null means the value comes from the print setting at paint time; AmountColumnStyle
        /// behaves the same way.
        /// </summary>
        public bool? ShowTime { get; set; }
        public AmountColumnStyle? AmountColumnStyle { get; set; }

        // Mono 在打印机上画字按 1/72 英寸计（线条按 1/100 英寸），字会大 100/72 倍并向右下偏，故缩小到 72/100
        private float textScale = 1f;

        public void SetHandler(object sender, PrintPageEventArgs e)
        {
            // Recomputed on every page: 0.72 applies only under Mono and only when a non-preview
            // PrintDocument is printing. A null Record below paints an empty receipt.
            textScale = Type.GetType("Mono.Runtime") != null && sender is PrintDocument document && !document.PrintController.IsPreview ? 0.72f : 1f;
            PrintSetting setting = ClientContent.CONFIG.PrintSetting;
            MyPrintRecord record = Record ?? new MyPrintRecord();
            bool showTime = ShowTime ?? setting.ShowTime;
            bool amountPlaces = (AmountColumnStyle ?? setting.AmountColumnStyle) == Client.AmountColumnStyle.分位金额列;
            Graphics g = e.Graphics;
            Font font = setting.TextFont;
            using (Font titleFont = new Font(font.FontFamily, font.Size * 1.8f, FontStyle.Bold))
            using (Pen pen = new Pen(Color.Black, (float)(setting.LineWidth / 3.0)))
            {
                // 单位 1/100 英寸，左、右、上按纸张的边距（保存在打印设置中）留白
                Margins margins = setting.Margins;
                float left = e.PageBounds.Left + margins.Left;
                float right = e.PageBounds.Right - margins.Right;
                float width = right - left;
                float y = e.PageBounds.Top + margins.Top;
                // Heights at 100 dpi are in hundredths of an inch, the same unit as PageBounds and
                // margins.
                float lineHeight = font.GetHeight(100f);
                float titleHeight = titleFont.GetHeight(100f);

                if (!string.IsNullOrEmpty(LogoFileFullName) && File.Exists(LogoFileFullName))
                {
                    using (Image logo = Image.FromFile(LogoFileFullName))
                    {
                        // The logo is as tall as the title and keeps its proportions: a 200 by 100
                        // image with titleHeight 30 is drawn 60 wide.
                        g.DrawImage(logo, left, y, titleHeight * logo.Width / logo.Height, titleHeight);
                    }
                }
                DrawCenter(g, PrintType.GetReceiptLabel(record), titleFont, left, width, y);
                // Each block advances y past what it drew; empty optional lines add no space.
                y += titleHeight * 1.1f;
                if (!string.IsNullOrEmpty(setting.CustomLine1))
                {
                    DrawCenter(g, setting.CustomLine1, font, left, width, y);
                    y += lineHeight * 1.2f;
                }
                if (!string.IsNullOrEmpty(record.Company))
                {
                    DrawCenter(g, record.Company, font, left, width, y);
                    y += lineHeight * 1.2f;
                }
                y += lineHeight * 0.3f;

                // The customer is trimmed to 60% of the width so it stays clear of the number,
                // which is right-aligned to the right margin.
                DrawText(g, Fit(g, "客户：" + record.Customer, font, width * 0.6f), font, left, y);
                string no = "No：" + record.No;
                DrawText(g, no, font, right - g.MeasureString(no, font).Width, y);
                y += lineHeight * 1.2f;
                string date = record.ReceiptTime.ToString(showTime ? "yyyy年MM月dd日 HH:mm" : "yyyy年MM月dd日");
                if (Zero2XingQi)
                {
                    // DayOfWeek numbers Sunday as 0, matching WeekDays[0].
                    date += " 星期" + WeekDays[(int)record.ReceiptTime.DayOfWeek];
                }
                DrawText(g, "日期：" + date, font, left, y);
                y += lineHeight * 1.5f;

                y = DrawTable(g, record, font, pen, left, width, y, lineHeight, amountPlaces);

                y += lineHeight * 0.6f;
                string[] people = { "收款人：" + record.People1, "经手人：" + record.People2, "审核人：" + record.People3 };
                for (int i = 0; i < people.Length; i++)
                {
                    // Each signature field gets an equal third of the width and is trimmed to fit.
                    DrawText(g, Fit(g, people[i], font, width / 3), font, left + width * i / 3, y);
                }
            }
            // The receipt is always a single page.
            e.HasMorePages = false;
        }

        // 返回表格下边的位置
        private float DrawTable(Graphics g, MyPrintRecord record, Font font, Pen pen, float left, float width, float top, float lineHeight, bool amountPlaces)
        {
            List<MyPrintRecordDetail> details = record.Details ?? new List<MyPrintRecordDetail>();
            string[] headers = { "名称", "单位", "数量", "单价", "金额", "备注" };
            // Both weight sets sum to 1. In place mode the amount column grows from 0.16 to 0.30
            // of the width to hold one cell per place.
            float[] weights = amountPlaces
                ? new[] { 0.24f, 0.08f, 0.08f, 0.12f, 0.30f, 0.18f }
                : new[] { 0.28f, 0.10f, 0.10f, 0.14f, 0.16f, 0.22f };
            float[] xs = new float[headers.Length + 1];
            xs[0] = left;
            for (int i = 0; i < headers.Length; i++)
            {
                xs[i + 1] = xs[i] + width * weights[i];
            }
            // Pins the last edge to left + width, so rounding in the summed weights cannot leave a
            // gap against the outer rectangle.
            xs[headers.Length] = left + width;

            // 分位金额列的位数：够写下最大金额，至少到“万”
            int places = MIN_AMOUNT_PLACES;
            // Each amount needs one cell per character plus one to its left for ¥. If the longest
            // amount gives 9 characters, places becomes 10 and the header runs from
            // AmountPlaces[9] down to 分. The total counts too, and the result is capped at 14.
            foreach (MyPrintRecordDetail detail in details)
            {
                places = Math.Max(places, GetAmountChars(detail.Amount).Length + 1);
            }
            places = Math.Min(AmountPlaces.Length, Math.Max(places, GetAmountChars(record.Amount).Length + 1));
            float placeWidth = (xs[5] - xs[4]) / places;

            float rowHeight = lineHeight * 1.6f;
            float textOffset = (rowHeight - lineHeight) / 2;
            // In place mode the header takes two rows, with 金额 above the place names; every other
            // header is centred across both rows.
            float headerHeight = amountPlaces ? rowHeight * 2 : rowHeight;
            float y = top;

            for (int i = 0; i < headers.Length; i++)
            {
                if (amountPlaces && i == 4)
                {
                    DrawCenter(g, headers[i], font, xs[4], xs[5] - xs[4], y + textOffset);
                    g.DrawLine(pen, xs[4], y + rowHeight, xs[5], y + rowHeight);
                    for (int p = 0; p < places; p++)
                    {
                        // p = 0 is the leftmost cell and gets the highest place, so the rightmost
                        // cell is always 分.
                        DrawCenter(g, AmountPlaces[places - 1 - p], font, xs[4] + placeWidth * p, placeWidth, y + rowHeight + textOffset);
                    }
                    DrawPlaceLines(g, pen, xs[4], placeWidth, places, y + rowHeight, y + headerHeight);
                }
                else
                {
                    DrawCenter(g, headers[i], font, xs[i], xs[i + 1] - xs[i], y + (headerHeight - lineHeight) / 2);
                }
            }
            // Starting at index 1 draws only inner dividers; the outer border comes from the
            // DrawRectangle at the end.
            DrawColumnLines(g, pen, xs, 1, y, y + headerHeight);
            y += headerHeight;
            g.DrawLine(pen, left, y, left + width, y);

            foreach (MyPrintRecordDetail detail in details)
            {
                float ty = y + textOffset;
                DrawLeft(g, detail.Name, font, xs[0], xs[1], ty);
                DrawCenter(g, Fit(g, detail.Unit ?? "", font, xs[2] - xs[1]), font, xs[1], xs[2] - xs[1], ty);
                DrawRight(g, detail.Count.HasValue ? detail.Count.Value.ToString() : "", font, xs[3], ty);
                DrawRight(g, FormatMoney(detail.Price), font, xs[4], ty);
                // Also draws this row's place dividers, so the grid continues through every row.
                DrawAmount(g, detail.Amount, font, pen, xs[4], xs[5], placeWidth, places, amountPlaces, y, rowHeight, textOffset);
                DrawLeft(g, detail.Remark, font, xs[5], xs[6], ty);
                DrawColumnLines(g, pen, xs, 1, y, y + rowHeight);
                y += rowHeight;
                g.DrawLine(pen, left, y, left + width, y);
            }

            // The total text spans the first four columns, so only the dividers at xs[4] and xs[5]
            // are drawn. The closing rectangle supplies this row's bottom edge.
            DrawLeft(g, "合计（大写）：" + record.AmountChinese, font, xs[0], xs[4], y + textOffset);
            DrawAmount(g, record.Amount, font, pen, xs[4], xs[5], placeWidth, places, amountPlaces, y, rowHeight, textOffset);
            DrawColumnLines(g, pen, xs, 4, y, y + rowHeight);
            y += rowHeight;

            g.DrawRectangle(pen, left, top, width, y - top);
            return y;
        }

        /// <summary>
        /// Digits are right-aligned into the cells: with 7 places and 5 characters, first is 2,
        /// digits fill cells 2 to 6 and ¥ (or -¥ when negative) goes in cell 1. Dividers are drawn
        /// even for a null amount, so the grid continues; in plain mode a null amount draws
        /// nothing.
        /// </summary>
        private void DrawAmount(Graphics g, float? amount, Font font, Pen pen, float x1, float x2, float placeWidth, int places, bool amountPlaces, float y, float rowHeight, float textOffset)
        {
            if (amountPlaces)
            {
                if (amount.HasValue)
                {
                    char[] chars = GetAmountChars(amount);
                    int first = places - chars.Length;
                    for (int i = 0; i < chars.Length; i++)
                    {
                        DrawCenter(g, chars[i].ToString(), font, x1 + placeWidth * (first + i), placeWidth, y + textOffset);
                    }
                    if (first > 0)
                    {
                        DrawCenter(g, amount.Value < 0 ? "-¥" : "¥", font, x1 + placeWidth * (first - 1), placeWidth, y + textOffset);
                    }
                }
                DrawPlaceLines(g, pen, x1, placeWidth, places, y, y + rowHeight);
            }
            else if (amount.HasValue)
            {
                DrawRight(g, "¥" + FormatMoney(amount), font, x2, y + textOffset);
            }
        }

        private static char[] GetAmountChars(float? amount)
        {
            // DrawTable's cell count and DrawAmount's drawn characters both come from this, so the
            // two agree on length.
            return AmountUtil.GetAmountCharsFromBigToSmall((double)AmountUtil.GetNumberValue(amount));
        }

        private static string FormatMoney(float? value)
        {
            // Null gives an empty cell rather than 0.00.
            return value.HasValue ? AmountUtil.GetNumberValue(value).ToString("0.00") : "";
        }

        private static void DrawColumnLines(Graphics g, Pen pen, float[] xs, int first, float y1, float y2)
        {
            for (int i = first; i < xs.Length - 1; i++)
            {
                g.DrawLine(pen, xs[i], y1, xs[i], y2);
            }
        }

        private static void DrawPlaceLines(Graphics g, Pen pen, float x, float placeWidth, int places, float y1, float y2)
        {
            // Starts at 1 because the column lines form the outer edges, leaving places - 1 inner
            // lines.
            for (int p = 1; p < places; p++)
            {
                g.DrawLine(pen, x + placeWidth * p, y1, x + placeWidth * p, y2);
            }
        }

        private void DrawCenter(Graphics g, string text, Font font, float x, float width, float y)
        {
            float textWidth = g.MeasureString(text, font).Width;
            // Text wider than the box gets a negative offset and spreads past both sides; nothing
            // is trimmed here.
            DrawText(g, text, font, x + (width - textWidth) / 2, y);
        }

        private void DrawLeft(Graphics g, string text, Font font, float x1, float x2, float y)
        {
            float padding = 4f;
            // Keeps 4 units clear on each side and trims with Fit; null text prints as empty.
            DrawText(g, Fit(g, text ?? "", font, x2 - x1 - padding * 2), font, x1 + padding, y);
        }

        private void DrawRight(Graphics g, string text, Font font, float x2, float y)
        {
            float padding = 4f;
            // The text ends 4 units inside x2.
            DrawText(g, text, font, x2 - padding - g.MeasureString(text, font).Width, y);
        }

        // 坐标与 MeasureString 同为页面单位
        private void DrawText(Graphics g, string text, Font font, float x, float y)
        {
            // Save and Restore keep the scale off lines and images. The scale also multiplies x
            // and y, which counters the shift toward the lower right described at textScale.
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.ScaleTransform(textScale, textScale);
            g.DrawString(text, font, Brushes.Black, x, y);
            g.Restore(state);
        }

        private static string Fit(Graphics g, string text, Font font, float maxWidth)
        {
            // Removes one character at a time, measuring again after each, until the text fits. If
            // even one character is too wide the result is empty.
            while (text.Length > 0 && g.MeasureString(text, font).Width > maxWidth)
            {
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }
    }
}
