/*
 * Previews and prints one MyPrintRecord on the paper held in ClientContent.Paper_V_Use. The
 * constructor binds a PrintDocument whose page size is read from Paper_V_Use at each page query
 * and whose pages PaintArgs draws, so every InvalidatePreview redraws with the current paper,
 * margins and settings. Load fills the printer and paper lists, restores the saved choices, picks
 * a zoom, and may print at once. The option handlers write into ClientContent.CONFIG.PrintSetting
 * or into the margins of Paper_V_Use, then call Preview. Closing saves CONFIG, and a successful
 * print closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    public partial class frmPrintPreview : Form
    {
        /// <summary>
        /// When true, Load prints immediately through btnPrint_Click.
        /// </summary>
        private bool autoPrint = false;
        /// <summary>
        /// Becomes true only after MyPrinter.PrintRecord reports success, so the caller can tell a
        /// print from a plain close.
        /// </summary>
        public bool HasPrinted { get; private set; }
        /// <summary>
        /// The record drawn in the preview and sent to the printer. Its Amount also steers the zoom
        /// for one paper, and its receipt label titles the custom text dialog.
        /// </summary>
        private MyPrintRecord record;
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private PrintPreviewControl printPreviewControl1;
        private GroupBox groupBox1;
        private ComboBox cmbPrinter;
        private Button btnPrint;
        private Button btnClose;
        private GroupBox groupBox2;
        private Label label1;
        private TextBox txtMarginBottom;
        private TextBox txtMarginTop;
        private Label label3;
        private Label label4;
        private TextBox txtMarginRight;
        private TextBox txtMarginLeft;
        private Label label2;
        private GroupBox groupBoxProportion;
        private Button btnSizeTrue;
        private Button btnSizeSmall;
        private Button btnSizeBig;
        private GroupBox groupBox3;
        private ComboBox cmbPaper;
        private GroupBox groupBox4;
        private Button btnFont;
        private Button btnLineWidth;
        private Button button1;
        private Button btnText;
        private ComboBox cmbAmountColumnStyle;
        private Label label5;
        private CheckBox ckbShowTime;
        private Label label6;

        public frmPrintPreview(MyPrintRecord record, bool autoPrint = false)
        {
            this.autoPrint = autoPrint;
            this.record = record;
            InitializeComponent();
            printPreviewControl1.Document = new PrintDocument();
            // The paper size is read from Paper_V_Use on each page query rather than copied here,
            // so a later change to that paper shows on the next redraw.
            printPreviewControl1.Document.QueryPageSettings += (sender, e) => e.PageSettings.PaperSize = ClientContent.Paper_V_Use.PaperSize;
            // The PaintArgs instance captures this record once, with an empty logo file name and
            // Zero2XingQi set to true; its SetHandler draws each page.
            printPreviewControl1.Document.PrintPage += new PaintArgs { Record = record, LogoFileFullName = "", Zero2XingQi = true }.SetHandler;
        }

        private void frmPrintPreview_Load(object sender, EventArgs e)
        {
            cmbPrinter.BeginUpdate();
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                cmbPrinter.Items.Add(printer);
            }
            cmbPrinter.EndUpdate();
            if (cmbPrinter.Items.Count > 0)
            {
                // If the saved name matches an item, assigning SelectedItem fires
                // cmbPrinter_SelectedIndexChanged, which writes the name back and re-runs the auto
                // zoom. A name not in the list leaves SelectedIndex at -1.
                cmbPrinter.SelectedItem = ClientContent.CONFIG.PrintSetting.PrinterName;
                if (cmbPrinter.SelectedIndex < 0)
                {
                    if (!string.IsNullOrEmpty(ClientContent.CONFIG.PrintSetting.PrinterName))
                    {
                        // The missing saved printer is shown in brackets at the top, but this code
                        // does not select it; the change handlers strip the brackets again.
                        cmbPrinter.Items.Insert(0, string.Format("[{0}]", ClientContent.CONFIG.PrintSetting.PrinterName));
                    }
                    else
                    {
                        // With no saved name, the first installed printer is chosen.
                        cmbPrinter.SelectedIndex = 0;
                    }
                }
            }
            cmbPaper.BeginUpdate();
            foreach (KeyValuePair<string, MyClientPaper> paper in ClientContent.Papers)
            {
                cmbPaper.Items.Add(paper.Value.Name);
            }
            cmbPaper.EndUpdate();
            if (cmbPaper.Items.Count > 0)
            {
                // Same restore rule as for the printer: a saved paper that is missing from
                // ClientContent.Papers is added in brackets, and an empty saved name selects the
                // paper in use (the printer's default paper).
                cmbPaper.SelectedItem = ClientContent.CONFIG.PrintSetting.PaperName;
                if (cmbPaper.SelectedIndex < 0)
                {
                    if (!string.IsNullOrEmpty(ClientContent.CONFIG.PrintSetting.PaperName))
                    {
                        cmbPaper.Items.Insert(0, string.Format("[{0}]", ClientContent.CONFIG.PrintSetting.PaperName));
                    }
                    else
                    {
                        cmbPaper.SelectedItem = ClientContent.Paper_V_Use.Name;
                    }
                }
            }
            // The margin boxes start from the Margins object of the paper in use, the same object
            // txtMargin_TextChanged edits.
            Margins margins = ClientContent.Paper_V_Use.Margins;
            txtMarginTop.Text = margins.Top.ToString();
            txtMarginBottom.Text = margins.Bottom.ToString();
            txtMarginLeft.Text = margins.Left.ToString();
            txtMarginRight.Text = margins.Right.ToString();
            ckbShowTime.Checked = ClientContent.CONFIG.PrintSetting.ShowTime;
            // The enum value is used directly as the list position, so the combo items must stay
            // in enum order; btnClose_Click stores back only positions 0 and 1.
            cmbAmountColumnStyle.SelectedIndex = (int)ClientContent.CONFIG.PrintSetting.AmountColumnStyle;
            // Zoom and the first Preview run only after every control is filled. Auto-print comes
            // last, so it uses the restored printer, paper and options.
            btnSizeAuto_Click(null, null);
            if (this.autoPrint)
            {
                btnPrint_Click(null, null);
            }
        }

        private void FrmPrintPreview_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Escape closes through the same path as the Close button, so the options are
                // saved too.
                this.btnClose_Click(sender, e);
            }
        }

        private void txtMargin_TextChanged(object sender, EventArgs e)
        {
            // 不是数字时边距不变
            int value;
            // NumberStyles.None accepts digits only, so "-5", " 5", "1,000" and values too large
            // for int are all rejected. The Margins object read from Paper_V_Use is changed in
            // place rather than reassigned, and Preview runs even when the text is rejected.
            if (int.TryParse(((TextBox)sender).Text, NumberStyles.None, null, out value))
            {
                Margins margins = ClientContent.Paper_V_Use.Margins;
                if (sender == txtMarginTop) margins.Top = value;
                if (sender == txtMarginBottom) margins.Bottom = value;
                if (sender == txtMarginLeft) margins.Left = value;
                if (sender == txtMarginRight) margins.Right = value;
            }
            this.Preview();
        }

        private char[] GetAmountChars(double n)
        {
            // A thin pass-through; AmountUtil decides the order and meaning of the returned
            // characters.
            return AmountUtil.GetAmountCharsFromBigToSmall(n);
        }

        private void btnSizeBig_Click(object sender, EventArgs e)
        {
            // Stable sizes grow by a fixed 0.02 per click (1.00, 1.02, 1.04), and all others by 10
            // percent (1.00, 1.10, 1.21). Neither has an upper limit.
            if (MyPrinter.GetPrintSizeKind(ClientContent.Paper_V_Use) == PrintSizeKind.Stable)
            {
                printPreviewControl1.Zoom += 0.02;
            }
            else
            {
                printPreviewControl1.Zoom *= 1.1;
            }
        }

        private void btnSizeSmall_Click(object sender, EventArgs e)
        {
            // Mirror of btnSizeBig_Click: subtract 0.02 (down to 0.02, as the zoom must stay above
            // zero) or divide by 1.1, so one click in and one click out returns to the same zoom.
            if (MyPrinter.GetPrintSizeKind(ClientContent.Paper_V_Use) == PrintSizeKind.Stable)
            {
                // For example, a zoom of 0.03 becomes 0.02, not 0.01.
                printPreviewControl1.Zoom = Math.Max(printPreviewControl1.Zoom - 0.02, 0.02);
            }
            else
            {
                printPreviewControl1.Zoom /= 1.1;
            }
        }

        private void btnSizeTrue_Click(object sender, EventArgs e)
        {
            printPreviewControl1.Zoom = 1.0;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            ClientContent.CONFIG.PrintSetting.ShowTime = this.ckbShowTime.Checked;
            // Index -1, nothing chosen, keeps the stored amount style. The printer and paper names
            // were already written by the change handlers, and Save persists them with the rest.
            if (cmbAmountColumnStyle.SelectedIndex == 0 || cmbAmountColumnStyle.SelectedIndex == 1)
            {
                ClientContent.CONFIG.PrintSetting.AmountColumnStyle = (AmountColumnStyle)cmbAmountColumnStyle.SelectedIndex;
            }
            ClientContent.CONFIG.Save();
            base.Close();
        }

        private void btnSizeAuto_Click(object sender, EventArgs e)
        {
            bool fitToControl = false;
            // There are three outcomes: true size, fit the whole page into the control, or, for
            // Receipt_Tiny_10_8, a fixed 0.66 when the amount is under 10.
            switch (ClientContent.Paper_V_Use.PaperSize.PaperName)
            {
                case PaperNames.Receipt_Tiny_5_5:
                case PaperNames.Receipt_Tiny_6_5:
                case PaperNames.Receipt_Tiny_7_11:
                case PaperNames.Receipt_Mini_3_5:
                case PaperNames.Receipt_Mini_4_8:
                case PaperNames.Receipt_Minor_4_15:
                case PaperNames.RMB_2020_A:
                case PaperNames.Custom_A5:
                case PaperNames.A5横版:
                case PaperNames.Custom_240_140:
                case PaperNames.Receipt_Billing_Unit_9_3:
                case PaperNames.Receipt_Billing_Unit_11_3:
                case PaperNames.Receipt_SmallBig_2_5:
                    btnSizeTrue_Click(null, null);
                    break;
                case PaperNames.A4纵版:
                case PaperNames.CodeLaser_3101OR_70:
                case PaperNames.Receipt_Phone_Window_8_4:
                case PaperNames.Receipt_650:
                    fitToControl = true;
                    break;
                case PaperNames.Receipt_Tiny_10_8:
                    // The record's Amount is compared as a decimal: 10 or more shows at true size,
                    // and anything smaller at 0.66.
                    if (AmountUtil.GetNumberValue(this.record.Amount) >= 10m)
                    {
                        btnSizeTrue_Click(null, null);
                    }
                    else
                    {
                        printPreviewControl1.Zoom = 0.66f;
                    }
                    break;
                default:
                    // Papers not listed fit to the control when wider than 2.6 times
                    // RECEIPT_WIDTH, with the product truncated to a whole number by the cast;
                    // narrower ones show at true size.
                    if (ClientContent.Paper_V_Use.PaperSize.Width > (int)(PrintConst.RECEIPT_WIDTH * 2.6))
                    {
                        fitToControl = true;
                    }
                    else
                    {
                        btnSizeTrue_Click(null, null);
                    }
                    break;
            }
            if (fitToControl)
            {
                double widthRatio = printPreviewControl1.Width / MyPrinter.ModeInchToDocument(ClientContent.Paper_V_Use.PaperSize.Width);
                double heightRatio = printPreviewControl1.Height / MyPrinter.ModeInchToDocument(ClientContent.Paper_V_Use.PaperSize.Height);
                // The smaller ratio wins so the page fits both ways; for example, ratios of 0.5
                // across and 0.8 down give a zoom of 0.5.
                printPreviewControl1.Zoom = ((widthRatio > heightRatio) ? heightRatio : widthRatio);
            }
            // Every branch ends here, so each zoom choice is followed by a fresh preview.
            Preview();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The zoom and preview are refreshed for the current paper before printing.
            this.btnSizeAuto_Click(sender, e);
            int printSpeed = 0;
            // Label paper uses LabelSpeed, other paper on a non-laser printer uses LptSpeed, and
            // laser printing keeps a speed of 0.
            if (!PrintSizeUtil.IsLabelPaper())
            {
                if (!MyPrinter.IsLaserPrint(ClientContent.Paper_V_Use))
                {
                    printSpeed = MyPrinter.LptSpeed;
                }
            }
            else
            {
                printSpeed = MyPrinter.LabelSpeed;
            }
            // The printer name comes from the combo text and the paper from Paper_V_Use. Only a
            // true result marks the form as printed and closes it, saving the options; a false
            // result leaves the form open.
            if (MyPrinter.PrintRecord(cmbPrinter.Text, ClientContent.Paper_V_Use, printSpeed, record, ckbShowTime.Checked, (AmountColumnStyle)cmbAmountColumnStyle.SelectedIndex, true))
            {
                this.HasPrinted = true;
                btnClose_Click(null, null);
            }
        }

        private void cmbPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Trimming removes the brackets Load puts around a missing saved name, so "[X]" is
            // stored as "X".
            ClientContent.CONFIG.PrintSetting.PrinterName = cmbPrinter.Text.Trim('[', ']');
            PaperChanged();
        }

        private void cmbPaper_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the bare paper name the same way the printer handler does; this handler does
            // not itself assign Paper_V_Use.
            ClientContent.CONFIG.PrintSetting.PaperName = cmbPaper.Text.Trim('[', ']');
            PaperChanged();
        }

        private void PaperChanged()
        {
            // A printer or paper change only re-runs the auto zoom, which also redraws the
            // preview.
            btnSizeAuto_Click(null, null);
        }

        private void Preview()
        {
            try
            {
                // InvalidatePreview makes the control rebuild its pages through the PrintDocument
                // handlers bound in the constructor.
                printPreviewControl1.InvalidatePreview();
                float lineWidth = (float)ClientContent.CONFIG.PrintSetting.LineWidth;
                using (Graphics graphics = printPreviewControl1.CreateGraphics())
                {
                    // With document units, one unit is 1/300 inch, so the paper's width and height
                    // (hundredths of an inch) are multiplied by 3.
                    graphics.PageUnit = GraphicsUnit.Document;
                    // The border is drawn straight onto the control's surface, outside the
                    // PrintDocument, so it is not printed. It appears only when ShowPageBorder is
                    // on and the line width exceeds 1.
                    if (ClientContent.CONFIG.PrintSetting.ShowPageBorder && lineWidth > 1f)
                    {
                        using (Pen pen = new Pen(Color.Black))
                        {
                            pen.Width = lineWidth;
                            graphics.DrawRectangle(pen, new Rectangle(0, 0, ClientContent.Paper_V_Use.PaperSize.Width * 3, ClientContent.Paper_V_Use.PaperSize.Height * 3));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Drawing errors go to GlobalException.CatchException instead of reaching the
                // caller.
                GlobalException.CatchException(ex);
            }
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            FontDialog fontDialog = new FontDialog();
            // The dialog starts from the saved font; only OK saves and redraws, and Cancel changes
            // nothing.
            fontDialog.Font = ClientContent.CONFIG.PrintSetting.TextFont;
            if (fontDialog.ShowDialog() == DialogResult.OK)
            {
                ClientContent.CONFIG.PrintSetting.TextFont = fontDialog.Font;
                ClientContent.CONFIG.Save();
                this.Preview();
            }
        }

        private void btnLineWidth_Click(object sender, EventArgs e)
        {
            LineWidthForm lineWidthForm = new LineWidthForm();
            // The stored width is cast to int for the dialog, so a fractional value would be shown
            // truncated.
            lineWidthForm.Value = (int)ClientContent.CONFIG.PrintSetting.LineWidth;
            if (lineWidthForm.ShowDialog() == DialogResult.OK)
            {
                ClientContent.CONFIG.PrintSetting.LineWidth = lineWidthForm.Value;
                ClientContent.CONFIG.Save();
                this.Preview();
            }
            lineWidthForm.Dispose();
        }

        private void btnText_Click(object sender, EventArgs e)
        {
            InputBox inputBox = new InputBox();
            // The title names the receipt type of this record, and MaxLength is set to 8 before
            // the text is saved as CustomLine1.
            inputBox.Text = string.Format("自定义{0}打印内容", PrintType.GetReceiptLabel(this.record));
            inputBox.Value = ClientContent.CONFIG.PrintSetting.CustomLine1;
            inputBox.MaxLength = 8;
            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                ClientContent.CONFIG.PrintSetting.CustomLine1 = inputBox.Value;
                ClientContent.CONFIG.Save();
                this.Preview();
            }
            inputBox.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer-created components before the base form disposes itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
