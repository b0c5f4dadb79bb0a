/*
 * Checks receipt drawing, paper choice, printing and Excel export. PaintArgs is drawn onto a
 * bitmap to measure where ink starts, and frmPrintPreview is driven to check paper, zoom and
 * margin handling. Real prints go to a printer named PDF; the output files are found by write time
 * and read back with pdftotext or pdfinfo. Export tests press btnExport_Click and answer each
 * dialog it opens: the choice dialog gets a way index and value, the save dialog a path, and any
 * other dialog Yes. The written workbooks are then opened with NPOI and checked cell by cell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Client;
using Entity;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace ReceiptExpert.Tests
{
    public class PrintTests
    {
        private static MyPrintRecord Sample()
        {
            return new MyPrintRecord
            {
                No = "P" + DateTime.Now.Ticks % 100000000,
                ReceiptTime = DateTime.Now,
                Customer = "打印客户",
                Amount = 51.5f,
                AmountChinese = "伍拾壹元伍角",
                People1 = "张三",
                Details = new List<MyPrintRecordDetail> { new MyPrintRecordDetail { Name = "钢管", Unit = "根", Count = 3, Price = 12.5f, Amount = 37.5f } }
            };
        }

        // Draws the sample receipt on a page and returns the leftmost inked column
        private static int DrawAndFindLeftEdge()
        {
            using (Bitmap page = new Bitmap(827, 583))
            using (Graphics graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                PrintPageEventArgs e = new PrintPageEventArgs(graphics, new Rectangle(40, 40, 747, 503), new Rectangle(0, 0, 827, 583), new PageSettings());
                // SetHandler draws one page straight onto the bitmap. These rectangles stay fixed
                // between calls, so any shift the margin test sees comes from ClientContent's
                // paper margins.
                new PaintArgs { Record = Sample(), LogoFileFullName = "", Zero2XingQi = true }.SetHandler(null, e);
                int inked = 0, edge = page.Width;
                // Every second column and row is sampled, and a pixel with brightness under 0.5
                // counts as ink. The smallest such x is the left edge, found to within two pixels.
                for (int x = 0; x < page.Width; x += 2)
                    for (int y = 0; y < page.Height; y += 2)
                        if (page.GetPixel(x, y).GetBrightness() < 0.5f)
                        {
                            inked++;
                            edge = Math.Min(edge, x);
                        }
                // More than 1000 sampled dark pixels shows a real receipt was drawn, and
                // HasMorePages false shows it fits one page.
                Assert.True(inked > 1000, "inked " + inked);
                Assert.False(e.HasMorePages);
                return edge;
            }
        }

        [Fact]
        public void PaintArgsDrawsTheReceiptWithinThePaperMargins()
        {
            TestEnv.Open();
            // The margins object is the one in use, so setting Left here changes what the drawing
            // reads. It is put back to 30 in finally so later drawings start from the usual
            // margin.
            Margins margins = ClientContent.Paper_V_Use.Margins;
            margins.Left = 30;
            int edge = DrawAndFindLeftEdge();
            margins.Left = 130;
            try
            {
                // Raising the left margin by 100 must move the ink right by 100 pixels; 98 to 102
                // allows for the two-pixel sampling step.
                Assert.InRange(DrawAndFindLeftEdge() - edge, 98, 102);
            }
            finally
            {
                margins.Left = 30;
            }
        }

        [Fact]
        public void PapersComeFromThePrinterAndTheSavedPaperIsRestoredOrBracketed()
        {
            TestEnv.Open();
            ClientContent.InitPapers();
            PrintSetting setting = ClientContent.CONFIG.PrintSetting;
            setting.PrinterName = "PDF";
            // Papers come from the PDF printer's own list, which must include A4.
            Assert.Contains("A4", ClientContent.Papers.Keys);
            // With no saved paper name, the paper in use falls back to A4; a saved A5 is used as
            // is.
            setting.PaperName = null;
            Assert.Equal("A4", ClientContent.Paper_V_Use.Name);
            setting.PaperName = "A5";
            Assert.Equal("A5", ClientContent.Paper_V_Use.Name);
            using (frmPrintPreview form = new frmPrintPreview(Sample()))
            {
                form.Show();
                Assert.Equal("A5", TestEnv.Field<ComboBox>(form, "cmbPaper").Text);
                // The preview opens at zoom 1.0. After the zoom is forced down to 0.03, two shrink
                // clicks must still leave it above zero.
                Assert.Equal(1.0, TestEnv.Field<PrintPreviewControl>(form, "printPreviewControl1").Zoom);
                TestEnv.Field<PrintPreviewControl>(form, "printPreviewControl1").Zoom = 0.03;
                TestEnv.Call(form, "btnSizeSmall_Click", null, EventArgs.Empty);
                TestEnv.Call(form, "btnSizeSmall_Click", null, EventArgs.Empty);
                Assert.True(TestEnv.Field<PrintPreviewControl>(form, "printPreviewControl1").Zoom > 0);
                // Picking A4 in the combo writes the paper name back to the print setting and
                // leaves the zoom below 1.0.
                TestEnv.Field<ComboBox>(form, "cmbPaper").SelectedItem = "A4";
                Assert.Equal("A4", setting.PaperName);
                Assert.True(TestEnv.Field<PrintPreviewControl>(form, "printPreviewControl1").Zoom < 1.0);
                TextBox left = TestEnv.Field<TextBox>(form, "txtMarginLeft");
                Assert.Equal("30", left.Text);
                // 55 is a valid margin and 5x is not, so closing must save 55, read back through
                // LocalSettingProvider.Load. The margin is reset to 30 afterwards.
                left.Text = "55";
                left.Text = "5x";
                TestEnv.Call(form, "btnClose_Click", null, EventArgs.Empty);
                Assert.Equal(55, LocalSettingProvider.Load().PrintSetting.Margins.Left);
                setting.Margins.Left = 30;
            }
            // A saved paper name the printer does not list appears in brackets as the first combo
            // item.
            setting.PaperName = "无此纸张";
            using (frmPrintPreview form = new frmPrintPreview(Sample()))
            {
                form.Show();
                Assert.Equal("[无此纸张]", TestEnv.Field<ComboBox>(form, "cmbPaper").Items[0]);
            }
        }

        // Waits for the PDF printed after before and returns the output of tool (pdftotext, pdfinfo) on it
        private static string PrintedPdf(DateTime before, string tool)
        {
            string dir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            // The folder is created so the polling below does not fail when nothing has been
            // printed yet.
            Directory.CreateDirectory(dir);
            string pdf = null;
            // Polls every 500 ms for up to 60 tries, about 30 seconds, for a non-empty PDF written
            // at or after before; the first match is taken.
            for (int i = 0; i < 60 && pdf == null; i++)
            {
                Thread.Sleep(500);
                pdf = new DirectoryInfo(dir).GetFiles("*.pdf").Where(f => f.LastWriteTime >= before && f.Length > 0).Select(f => f.FullName).FirstOrDefault();
            }
            Assert.NotNull(pdf);
            // A further pause gives the file time to finish being written before the tool reads
            // it.
            Thread.Sleep(500);
            // pdftotext takes - as its output file to write the text to standard output, while
            // pdfinfo prints there by default.
            Process process = Process.Start(new ProcessStartInfo(tool, "\"" + pdf + "\"" + (tool == "pdftotext" ? " -" : "")) { RedirectStandardOutput = true, UseShellExecute = false });
            return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void PrintedReceiptLandsAsPdf()
        {
            TestEnv.Open();
            ClientContent.InitPapers();
            ClientContent.CONFIG.PrintSetting.PrinterName = "PDF";
            // before is set one second back so a file stamped within the same second still counts
            // as new.
            DateTime before = DateTime.Now.AddSeconds(-1);
            MyPrintRecord record = Sample();
            // The receipt goes to the PDF printer on A4. The text pulled from the PDF must hold
            // the number, customer, goods name and amount in capitals.
            Assert.True(MyPrinter.PrintRecord("PDF", ClientContent.Papers["A4"], 0, record, true, AmountColumnStyle.普通金额列, true));
            string content = PrintedPdf(before, "pdftotext");
            Assert.Contains(record.No, content);
            Assert.Contains("打印客户", content);
            Assert.Contains("钢管", content);
            Assert.Contains("伍拾壹元伍角", content);
        }

        [Fact]
        public void MainWindowPrintsOnTheSavedPaper()
        {
            using (MainWindow main = new MainWindow())
            {
                ClientContent.CONFIG.PrintSetting.PrinterName = "PDF";
                ClientContent.CONFIG.PrintSetting.PaperName = "A5";
                string first = main.SaveReceipt("纸张客户", DateTime.Now, new[] { 1.0, 2 });
                DateTime before = DateTime.Now.AddSeconds(-1);
                main.Click("btnPrint_Click");
                // A5 is 420 by about 595 points, so pdfinfo's page size reads starting with 420 x
                // 59.
                Assert.Contains("420 x 59", PrintedPdf(before, "pdfinfo"));
                // The pause keeps the second print's file apart in time from the first one's.
                Thread.Sleep(1000);
                // A second print draws only the receipt shown now
                main.SaveReceipt("纸张客户", DateTime.Now, new[] { 1.0, 3 });
                before = DateTime.Now.AddSeconds(-1);
                main.Click("btnPrint_Click");
                Assert.DoesNotContain(first, PrintedPdf(before, "pdftotext"));
            }
        }
    }

    public class NoPrinterTests
    {
        private static void Lpadmin(string arguments)
        {
            // lpadmin changes the CUPS printer list, and the call waits so the change is in place
            // before the test goes on.
            Process.Start(new ProcessStartInfo("lpadmin", arguments) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void PrintingWithNoPrinterInstalledIsRefused()
        {
            TestEnv.Open();
            MyClientPaper paper = ClientContent.Paper_V_Use;
            // The PDF queue is removed so no printer is installed. Printing must then return false
            // with the 没有安装打印机 message.
            Lpadmin("-x PDF");
            try
            {
                bool printed = true;
                string message = string.Join("|", TestEnv.Answer(() => printed = MyPrinter.PrintRecord("PDF", paper, 0, new MyPrintRecord { No = "N1" }, true, AmountColumnStyle.普通金额列, true)));
                Assert.False(printed);
                Assert.Contains("没有安装打印机", message);
            }
            finally
            {
                // The PDF queue is added back with the cups-pdf backend, enabled, and made the
                // default so later print tests find it again.
                Lpadmin("-p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E");
                Lpadmin("-d PDF");
            }
        }
    }

    public class ExportTests
    {
        private static void SaveAs(Form dialog, string path)
        {
            // The save dialog's file-name box is found as the combo whose text ends in .xlsx. The
            // path is typed there and Save is pressed.
            ComboBox name = TestEnv.Descendants(dialog).OfType<ComboBox>().First(c => c.Text.EndsWith(".xlsx"));
            name.Text = path;
            TestEnv.Descendants(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        private static string Export(MainWindow main, int way, string value, string path)
        {
            return string.Join("|", TestEnv.Answer(() => TestEnv.Call(main.Form, "btnExport_Click", main.Form, EventArgs.Empty), dialog =>
            {
                if (dialog is ShowDialogForm)
                {
                    TestEnv.Field<ComboBox>(dialog, "cmbChoices").SelectedIndex = way;
                    TestEnv.Field<TextBox>(dialog, "txtValue").Text = value;
                    dialog.DialogResult = DialogResult.OK;
                }
                else if (dialog.Text == "Save As")
                    SaveAs(dialog, path);
                else
                    dialog.DialogResult = DialogResult.Yes;
            }));
        }

        [Fact]
        public void SaveAndExportWritesEveryRowOfTheChosenReceipts()
        {
            using (MainWindow main = new MainWindow())
            {
                string a = main.SaveReceipt("导出甲", DateTime.Now, new[] { 3, 12.5 }, new[] { 2.0, 7 });
                string b = main.SaveReceipt("导出乙", DateTime.Now, new[] { 1.0, 9 });
                main.Select(a, b);
                string path = Path.Combine(TestEnv.Dir, "export.xlsx");
                string upload = Path.Combine(TestEnv.Dir, "upload.xlsx");
                // Way 0 writes a header row, then six rows per chosen receipt, since each receipt
                // holds six detail entries. That gives 12 rows below the header, and the last row
                // holds b.
                Export(main, 0, "x", upload);
                using (FileStream stream = File.OpenRead(upload))
                {
                    ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                    Assert.Equal(12, sheet.LastRowNum);
                    Assert.Equal(b, sheet.GetRow(12).GetCell(1).StringCellValue);
                }
                // Way 2 writes value as the customer on every row and also stores it on the
                // records, so b's saved customer becomes 对账客户.
                Export(main, 2, "对账客户", path);
                using (FileStream stream = File.OpenRead(path))
                {
                    ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                    List<IRow> rows = Enumerable.Range(1, sheet.LastRowNum).Select(sheet.GetRow).ToList();
                    Assert.Equal(12, rows.Count);
                    Assert.Equal(6, rows.Count(r => r.GetCell(1).StringCellValue == a));
                    // Receipt a's 货品2 row carries the number in column 1, the name in column 7,
                    // count 2 in column 4 and price 7 in column 10.
                    Assert.Contains(rows, r => r.GetCell(1).StringCellValue == a && r.GetCell(7).StringCellValue == "货品2" && r.GetCell(4).NumericCellValue == 2 && r.GetCell(10).NumericCellValue == 7);
                    Assert.All(rows, r => Assert.Equal("对账客户", r.GetCell(3).StringCellValue));
                }
                Assert.Equal("对账客户", EntityHelper.CreateHelper().FindRecord(b).Return.Customer);
            }
        }

        [Fact]
        public void DesktopAndCloudWaysWriteARowPerDetailBelowTheHeader()
        {
            using (MainWindow main = new MainWindow())
            {
                string a = main.SaveReceipt("导出丁", DateTime.Now, new[] { 3, 12.5 }, new[] { 2.0, 7 });
                main.Select(a);
                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string cloud = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "我的云图");
                Directory.CreateDirectory(desktop);
                Directory.CreateDirectory(cloud);
                // An empty 收据模板.xlsx already sits on the desktop, and way 1 must still leave a
                // readable workbook there.
                File.WriteAllText(Path.Combine(desktop, "收据模板.xlsx"), "");
                Export(main, 1, "x", null);
                // Way 3 writes 数据产品贸易.xlsx into 我的云图 under Documents. Both files must get the 编号
                // header and one row per detail of a, six in all.
                Export(main, 3, "x", null);
                foreach (string path in new[] { Path.Combine(desktop, "收据模板.xlsx"), Path.Combine(cloud, "数据产品贸易.xlsx") })
                    using (FileStream stream = File.OpenRead(path))
                    {
                        ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                        Assert.Equal("编号", sheet.GetRow(0).GetCell(1).StringCellValue);
                        Assert.Equal(6, sheet.LastRowNum);
                        Assert.Equal("货品2", sheet.GetRow(2).GetCell(7).StringCellValue);
                        Assert.All(Enumerable.Range(1, 6).Select(sheet.GetRow), r => Assert.Equal(a, r.GetCell(1).StringCellValue));
                    }
            }
        }

        [Fact]
        public void EmptyChoiceOrMissingTemplateIsReported()
        {
            using (MainWindow main = new MainWindow())
            {
                string a = main.SaveReceipt("导出丙", DateTime.Now, new[] { 1.0, 1 });
                main.Select(a);
                // Way 2 with an empty value is refused with a message asking for a specific export
                // way.
                Assert.Contains("请选择具体的导出方式", Export(main, 2, "", null));
                string template = Path.Combine(Application.StartupPath, "收据模板.xlsx");
                // The template beside the program is moved aside so the export must report it
                // missing; it is moved back in finally.
                File.Move(template, template + ".bak");
                try
                {
                    Assert.Contains("找不到导出模板", Export(main, 2, "x", null));
                }
                finally
                {
                    File.Move(template + ".bak", template);
                }
            }
        }
    }
}
