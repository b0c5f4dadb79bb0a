/*
 * Main window of a receipt program: it edits one receipt in up to six item rows, computes totals,
 * saves and prints it, lists saved receipts, and exports selected ones to .xlsx workbooks through
 * NPOI. ConvertReceiptModel and GetDetails turn the editor fields into a MyPrintRecord, and
 * BindRecord pours a stored record back into them, so those paths must stay in step field for
 * field. Each save, delete or void goes through EntityHelper and is followed by SearchHistory,
 * which rebuilds the history grid and its summary line. The constructor sets the static Instance
 * so the static SaveRecord can refresh this form, and a timer polls the last login index so that a
 * close flagged in the store ends this process as well.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using Entity;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Client
{
    public partial class frmMain : Form
    {
        #region 初始化

        public frmMain()
        {
            InitializeComponent();
            // Static SaveRecord reaches the form through Instance, so it only works after this
            // constructor has run.
            Instance = this;
        }

        private MyPrintRecord currentRecord;
        /// <summary>
        /// Kept so the previous page handler can be detached before a new one is attached;
        /// otherwise each preview would add another handler, and PrintPage would call all of them
        /// for every page.
        /// </summary>
        private System.Drawing.Printing.PrintPageEventHandler printPageHandler;
        /// <summary>
        /// Last constructed main form; read by the static SaveRecord.
        /// </summary>
        public static frmMain Instance;
        /// <summary>
        /// Filter last built by SearchHistory.
        /// </summary>
        private MyPrintRecordFilter filterOfOrder;
        /// <summary>
        /// Customer nouns that the customer combo box filters as the user types;
        /// CmbCustomer_TextUpdate treats null here as an empty list.
        /// </summary>
        private List<MyNoun> listCustomers;

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Called before any SystemApp value below is read.
            SystemApp.InitializeSystem();
            Text = SystemApp.ProgramInfo.FileDescription;
            // The same update host settings are built again in tsmi检测更新_Click.
            UpdateHostData hostData = new UpdateHostData
            {
                HostName = SystemApp.UpdateWeb.Host,
                HostRootPath = SystemApp.UpdateWeb.RootPath,
                UpdateWebRootUrl = SystemApp.UpdateWeb.WebUrl,
                UpdateVersionFileName = SystemApp.UpdateWeb.VersionFile,
                UpdateAppFileName = SystemApp.UpdateWeb.AppFile
            };
            SystemApp.InitializeFileSystemWatcher(hostData);
            // Index 0 maps in SearchHistory to filtering by receipt time with IsAscending false.
            cmbTimeRange.SelectedIndex = 0;
            // Loads the customer list first, then the other noun lists, then sets row visibility
            // from the row-count radio buttons.
            BindCustomer();
            BindNoun();
            ChangeRowsCount();
            // Starts the polling that ends the program when the last login index carries ExitType
            // 1.
            timer1.Start();
        }

        /// <summary>
        /// Each key is tested on its own: Alt with N, E, D, C, NumPad4, NumPad6, P and F, and Ctrl
        /// with S, Q and W. Button shortcuts call the click handlers directly, so they run even
        /// when the button itself is disabled.
        /// </summary>
        private void FrmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.N)
            {
                if (e.Alt)
                    btnNew_Click(btnNew, EventArgs.Empty);
            }

            if (e.KeyCode == Keys.E)
            {
                if (e.Alt)
                    cmbCustomer.Focus();
            }

            if (e.KeyCode == Keys.D)
            {
                if (e.Alt)
                    dtpDateTime.Focus();
            }

            if (e.KeyCode == Keys.C)
            {
                if (e.Alt)
                    txtCompany.Focus();
            }

            // Alt plus keypad 4 or 6 picks the four- or six-row layout through the radio buttons.
            if (e.KeyCode == Keys.NumPad4)
            {
                if (e.Alt)
                    rdo4Rows.Checked = true;
            }

            if (e.KeyCode == Keys.NumPad6)
            {
                if (e.Alt)
                    rdo6Rows.Checked = true;
            }

            if (e.KeyCode == Keys.P)
            {
                if (e.Alt)
                    btnPrintPreview_Click(btnPrintPreview, EventArgs.Empty);
            }

            if (e.KeyCode == Keys.S)
            {
                if (e.Control)
                    btnSave_Click(btnSave, EventArgs.Empty);
            }

            if (e.KeyCode == Keys.F)
            {
                if (e.Alt)
                    btnSearch_Click(btnSearch, EventArgs.Empty);
            }

            if (e.KeyCode == Keys.Q)
            {
                if (e.Control)
                    btnEdit_Click(btnEdit, EventArgs.Empty);
            }

            if (e.KeyCode == Keys.W)
            {
                if (e.Control)
                    btnDisabled_Click(btnDisabled, EventArgs.Empty);
            }
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Answering No cancels the close; this also applies to the close that btnSave_Click
            // starts.
            if (MyMessageBox.ShowQuest("请确认：是否要退出程序？") == DialogResult.No)
                e.Cancel = true;
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Creates a login index if none exists, then writes ExitType 1 to the latest one. The
            // timer of any other running instance that reads the same index will see that flag and
            // exit.
            EntityHelper.CreateHelper().FindLastIndexOrCreate().Do(loginIndex =>
            {
                loginIndex.ExitType = 1;
                return loginIndex.Save();
            });
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // On each tick, when the latest index has ExitType 1 it is reset to 0 and saved before
            // exiting, so the flag is used up by the first instance that sees it.
            EntityHelper.CreateHelper().FindLastIndex().Do(loginIndex =>
            {
                if (loginIndex != null && loginIndex.ExitType == 1)
                {
                    loginIndex.ExitType = 0;
                    loginIndex.Save();
                    SystemApp.ExitSystem();
                }
            });
        }

        /// <summary>
        /// On a right click over a cell, the row under the cursor becomes the only selection unless
        /// that cell is already selected, so a multi-row selection survives for context menu
        /// commands that act on every selected row. Header clicks have a negative index and are
        /// ignored.
        /// </summary>
        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (e.ColumnIndex < 0 || e.RowIndex < 0)
                    return;
                if (dataGridView1[e.ColumnIndex, e.RowIndex].Selected)
                    return;
                try
                {
                    dataGridView1.ClearSelection();
                    dataGridView1.Rows[e.RowIndex].Selected = true;
                }
                catch (Exception ex)
                {
                    // If reselecting fails, the context menu is disabled; any later click with
                    // another button enables it again.
                    cmsRecord.Enabled = false;
                    Log4NetHelper.Error(ex);
                }
            }
            else
            {
                cmsRecord.Enabled = true;
            }
        }

        private void DataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // With the option checked, moving the selection loads the first selected receipt into
            // the editor; the count guard matters because tsmi查看明细_Click reads SelectedRows[0].
            if (ckbClickShowDetail.Checked && dataGridView1.SelectedRows.Count > 0)
            {
                tsmi查看明细_Click(tsmi查看明细, EventArgs.Empty);
            }
        }

        private void DataGridView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // In edit mode a double click loads each selected receipt for editing and refuses
            // voided ones with an error; otherwise it loads the receipt and opens the print
            // preview. The receipt number is the trimmed text of the first cell, and with several
            // rows selected the last row processed stays in the editor.
            if (EditMode)
            {
                dataGridView1.SelectedRows.DoItem(row =>
                {
                    row.Cells[0].Value.ToString().Trim()
                        .Do(no => EntityHelper.CreateHelper().FindRecord(no)
                            .Do(record =>
                            {
                                // State 1 marks a voided receipt, the same value tsmi作废_Click
                                // writes.
                                if (record.State == 1)
                                {
                                    MyMessageBox.ShowError(
                                        "收据单号：【" + no +
                                        "】已经作废，不允许修改。您可仅选择该单双击，查看明细，再【以此新建】");
                                    return;
                                }

                                BindRecord(record);
                                MyMessageBox.ShowBalloonTip("已经填充编号：【" + no + "】，请编辑内容后保存、打印");
                            }));
                    return true;
                });
            }
            else
            {
                dataGridView1.SelectedRows.DoItem(row =>
                {
                    row.Cells[0].Value.ToString().Trim().Do(no => EntityHelper.CreateHelper().FindRecord(no).Do(record =>
                    {
                        BindRecord(record);
                        PrintPreview();
                    }));
                    return true;
                });
            }
        }

        /// <summary>
        /// Rebuilds the drop-down from the customers whose name contains the typed text; Contains
        /// is case-sensitive, so typing "ab" keeps "Tabby" but drops "Abe". Clearing Items resets
        /// the text and caret, so both are saved first and put back afterwards.
        /// </summary>
        private void CmbCustomer_TextUpdate(object sender, EventArgs e)
        {
            string text = cmbCustomer.Text;
            int caret = cmbCustomer.SelectionStart;
            cmbCustomer.Items.Clear();
            cmbCustomer.Items.AddRange((listCustomers ?? new List<MyNoun>()).Where(o => o.Name.Contains(text)).ToArray());
            cmbCustomer.Text = text;
            cmbCustomer.SelectionStart = caret;
            cmbCustomer.SelectionLength = 0;
        }

        #endregion

        #region 实例方法

        private void btnNew_Click(object sender, EventArgs e)
        {
            CreateRecord();
        }

        private void btnPrintPreview_Click(object sender, EventArgs e)
        {
            PrintPreview();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            PrintPreview(true);
        }

        /// <summary>
        /// Preview and direct print both validate first and then build a fresh record from the
        /// editor, so what is printed is the on-screen state, saved or not.
        /// </summary>
        private void PrintPreview(bool autoPrint = false)
        {
            if (!CheckInput())
                return;

            MyPrintRecord record = ConvertReceiptModel();
            printDocument1.Do(obj =>
            {
                // Detaches the handler of the previous preview before this record's handler is
                // attached.
                obj.PrintPage -= printPageHandler;
                // The new handler comes from PaintArgs.SetHandler for this record and is kept in
                // printPageHandler for the next swap.
                obj.PrintPage += printPageHandler = new PaintArgs
                {
                    Record = record,
                    LogoFileFullName = "",
                    Zero2XingQi = true
                }.SetHandler;
                printPreviewDialog1.Document = obj;
                printPreviewDialog1.Do(dialog =>
                {
                    try
                    {
                        dialog.WindowState = FormWindowState.Maximized;
                        dialog.BringToFront();
                        // Direct print selects the configured printer and paper size and prints,
                        // then looks the number up in storage; if the stored receipt is voided,
                        // the printed copy is also marked voided, saved and shown, so the stored
                        // void is kept.
                        if (autoPrint)
                        {
                            MyPrinter.SetPrinter(obj.PrinterSettings, ClientContent.CONFIG.PrintSetting.PrinterName);
                            obj.DefaultPageSettings.PaperSize = ClientContent.Paper_V_Use.PaperSize;
                            obj.Print();
                            EntityHelper.CreateHelper().FindRecord(record.No).Do(result => result.Record
                                .Filter(saved => saved.State == 1)
                                .Do(_ =>
                                {
                                    record.State = 1;
                                    record.Save();
                                    BindRecord(record);
                                }));
                        }
                        else
                        {
                            // The preview is shown through frmPrintPreview, which receives the
                            // record and false here.
                            new frmPrintPreview(record, autoPrint).ShowDialog();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Printer and preview errors are shown to the user, not rethrown.
                        MyMessageBox.ShowError(ex.Message);
                    }
                });
            });
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
                return;

            MyPrintRecord record = ConvertReceiptModel();

            // SaveRecord shows its own success hint before the question; answering No closes the
            // form, which still asks for the exit confirmation in frmMain_FormClosing.
            if (SaveRecord(record) && MyMessageBox.ShowQuest("保存成功，您希望继续操作吗？") == DialogResult.No)
                Close();
        }


        private void btnSetting_Click(object sender, EventArgs e) {
            // The point is in button coordinates, two pixels past its right edge at the top, and
            // the menu opens down and to the left from there.
            cmsSetting.Show(btnSetting, new Point(btnSetting.Width + 2, 0), ToolStripDropDownDirection.BelowLeft);
        }

        private void btnHelp_Click(object sender, EventArgs e) {
            cmsHelp.Show(btnHelp, new Point(btnHelp.Width + 2, 0), ToolStripDropDownDirection.BelowLeft);
        }

        private void tsmi帮助_Click(object sender, EventArgs e)
        {
            // The help file is opened with its associated viewer, and only if it exists in the
            // startup folder.
            string path = Application.StartupPath + "\\系统帮助.chm";
            if (File.Exists(path))
                System.Diagnostics.Process.Start(path);
            else
                MyMessageBox.ShowError("打开帮助失败,文件缺失");
        }

        private void tsmi注册_Click(object sender, EventArgs e)
        {
            SystemApp.InputRegister("收据专家");
        }

        private void tsmi关于_Click(object sender, EventArgs e)
        {
            MyMessageBox.ShowInformation(@"开发人员：
        王示例");
        }

        private void tsmi检测更新_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateHostData hostData = new UpdateHostData
                {
                    HostName = SystemApp.UpdateWeb.Host,
                    HostRootPath = SystemApp.UpdateWeb.RootPath,
                    UpdateWebRootUrl = SystemApp.UpdateWeb.WebUrl,
                    UpdateVersionFileName = SystemApp.UpdateWeb.VersionFile,
                    UpdateAppFileName = SystemApp.UpdateWeb.AppFile
                };
                // CheckServer picks the branch: HostNormal downloads the package into DownLoads
                // under the startup folder before asking, so answering No still leaves the file
                // there, and each other known state only shows a message. Exceptions that reach
                // the try block are shown as errors.
                MyFileHostHelper.CreateAssistant(hostData).DoItem(obj =>
                {
                    UpdateVersionState hostVersionState = obj.CheckServer();
                    if (hostVersionState == UpdateVersionState.HostNormal)
                    {
                        string newVersion = obj.HostVersion;
                        obj.DownloadFile(obj.HostRootPath + obj.AppName,
                            Application.StartupPath + @"\DownLoads\" + obj.AppName);
                        if (MyMessageBox.ShowQuest("是否安装新的版本[" + newVersion + "]") == DialogResult.Yes)
                        {
                            NVersion.UpdateProgram(obj.DirectoryVersion,
                                Application.StartupPath + @"\DownLoads\" + obj.AppName);
                        }
                    }
                    else if (hostVersionState == UpdateVersionState.HostOff)
                    {
                        MyMessageBox.ShowError(@"域名错误或者搬家升级中,请稍后再试");
                    }
                    else if (hostVersionState == UpdateVersionState.LocalLost)
                    {
                        MyMessageBox.ShowError(@"本地程序文件丢失,请重新安装");
                    }
                    else if (hostVersionState == UpdateVersionState.HostLost)
                    {
                        MyMessageBox.ShowError(@"升级文件丢失");
                    }
                    else if (hostVersionState == UpdateVersionState.LocalNew)
                    {
                        MyMessageBox.ShowInformation(
                            @"开发人员回家了[本机版本:" + obj.LocalVersion + @"|服务器版本:" + obj.HostVersion + "]");
                    }
                    else if (hostVersionState == UpdateVersionState.UnKnown)
                    {
                        MyMessageBox.ShowError("未知错误,请联系开发人员");
                    }
                });
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowError(ex.Message);
            }
        }

        private void tsmi名目设置_Click(object sender, EventArgs e) {
            AddNounForm form = new AddNounForm { NounUsageType = NounUsageType.名目设置 };
            // Only an OK result replaces the unit and remark choices of all six rows.
            if (form.ShowDialog() == DialogResult.OK) {
                string[] arrUnit = form.GetListUnits();
                string[] arrRemark = form.GetListRemarks();
                BindUnitRemark(arrUnit, arrRemark);
            }
        }

        /// <summary>
        /// Gives the same unit list and the same remark list to rows 1 to 6; items are cleared
        /// first so repeated calls replace the lists rather than append to them.
        /// </summary>
        private void BindUnitRemark(string[] arrUnit, string[] arrRemark)
        {
            cmbR1Unit.Items.Clear();
            cmbR2Unit.Items.Clear();
            cmbR3Unit.Items.Clear();
            cmbR4Unit.Items.Clear();
            cmbR5Unit.Items.Clear();
            cmbR6Unit.Items.Clear();

            cmbR1Remark.Items.Clear();
            cmbR2Remark.Items.Clear();
            cmbR3Remark.Items.Clear();
            cmbR4Remark.Items.Clear();
            cmbR5Remark.Items.Clear();
            cmbR6Remark.Items.Clear();

            cmbR1Unit.Items.AddRange(arrUnit);
            cmbR2Unit.Items.AddRange(arrUnit);
            cmbR3Unit.Items.AddRange(arrUnit);
            cmbR4Unit.Items.AddRange(arrUnit);
            cmbR5Unit.Items.AddRange(arrUnit);
            cmbR6Unit.Items.AddRange(arrUnit);

            cmbR1Remark.Items.AddRange(arrRemark);
            cmbR2Remark.Items.AddRange(arrRemark);
            cmbR3Remark.Items.AddRange(arrRemark);
            cmbR4Remark.Items.AddRange(arrRemark);
            cmbR5Remark.Items.AddRange(arrRemark);
            cmbR6Remark.Items.AddRange(arrRemark);
        }

        private void tsmi产品设置_Click(object sender, EventArgs e)
        {
            // After the goods dialog returns OK, only listCustomers is reloaded; the customer
            // combo's items are rebuilt on the next text update.
            if (new AddGoodsForm().ShowDialog() == DialogResult.OK)
                EntityHelper.CreateHelper().FindNounList(new MyNounFilter
                {
                    NounTypes = new List<NounType> {NounType.客户}
                }, result => listCustomers = result.Return);
        }

        private void tsmi其他设置_Click(object sender, EventArgs e)
        {
            frmSetting form = new frmSetting();
            form.ShowDialog();
        }

        private void tsmi用户设置_Click(object sender, EventArgs e)
        {
            // Reloads the people, unit and remark lists when the user dialog returns OK.
            if (new AddUserForm().ShowDialog() == DialogResult.OK)
                BindNoun();
        }


        private void tsmi删除_Click(object sender, EventArgs e)
        {
            // Receipt numbers come from the trimmed first cell of each selected row.
            List<string> selectRows = new List<string>();
            dataGridView1.SelectedRows.DoItem(row =>
            {
                row.Cells[0].Value.ToString().Trim().Do(no => selectRows.Add(no));
                return true;
            });
            if (MyMessageBox.ShowQuest("确定要删除吗？") == DialogResult.Yes)
            {
                // Each record that Delete reports as removed counts as a success and the rest as
                // failures; the history reloads only if at least one delete succeeded.
                int successCount = 0;
                int errorCount = 0;
                selectRows.DoItem(noString => EntityHelper.CreateHelper().FindRecord(noString).Do(_record =>
                {
                    if (_record.Delete())
                        successCount++;
                    else
                        errorCount++;
                }));
                MyMessageBox.ShowBalloonTip($"此次操作共删除{selectRows.Count}条记录，成功{successCount}条；失败{errorCount}条");
                if (successCount > 0)
                    SearchHistory();
            }
        }

        private void tsmi作废_Click(object sender, EventArgs e)
        {
            // Voiding sets State to 1 and saves, so the record stays in storage, unlike with
            // tsmi删除_Click. The history reloads after the loop, and the tip reports the number of
            // selected rows.
            List<string> selectRows = new List<string>();
            dataGridView1.SelectedRows.DoItem(row =>
            {
                row.Cells[0].Value.ToString().Trim().Do(no => selectRows.Add(no));
                return true;
            });
            if (MyMessageBox.ShowQuest("确定要作废吗？") != DialogResult.Yes)
                return;

            selectRows.Select(o => EntityHelper.CreateHelper().FindRecord(o)).DoItem(o =>
                o.Do(r =>
                {
                    r.State = 1;
                    r.Save();
                }));
            SearchHistory();
            MyMessageBox.ShowBalloonTip("共【" + selectRows.Count + "】条记录作废");
        }

        private void tsmi查看明细_Click(object sender, EventArgs e)
        {
            // Loads the first selected row's receipt into the editor; at least one row must be
            // selected, and the number is used without trimming here.
            EntityHelper.CreateHelper().DoDbOperate(helper =>
                helper.FindRecord(dataGridView1.SelectedRows[0].Cells[0].Value.ToString()).Do(BindRecord));
        }

        private void tsmi以此新建_Click(object sender, EventArgs e)
        {
            // Keeps every field but gives the editor a new number from ReCreate, so the next save
            // uses that number instead of the shown receipt's.
            string no = SystemApp.SerialNo.ReCreate();
            lastNO = no;
            txtNo.Text = no;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchHistory();
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // The button caption is the mode flag: a caption containing the exit word means edit
            // mode is on, so this click turns it off, and the reverse. Any code that changes the
            // caption must keep that word.
            EditMode = !btnEdit.Text.Trim().Contains("退出");
            btnEdit.Text = EditMode ? "➬.退出编辑|Ctrl+Q" : "➬.编辑模式|Ctrl+Q";
            groupInput.Text = EditMode ? @"你处于编辑模式，双击要编辑的收据就可以啦~~~" : @"当前为新增模式~~";
            if (EditMode)
            {
                // If the save button already carries the modify caption, the editor is reset
                // through btnNew_Click and given a ReCreate number before edit mode is shown
                // again.
                if (btnSave.Text.Contains("修改"))
                {
                    MyMessageBox.ShowInformation("请先点击【❐.新建收据】");
                    btnNew_Click(btnNew, EventArgs.Empty);
                    lastNO = SystemApp.SerialNo.ReCreate();
                    txtNo.Text = lastNO;
                }

                btnSave.Text = @"修改当前|F6·E2";
                groupInput.BackColor = Color.Violet;
                groupBox5.BackColor = Color.Violet;
                // PrintHelper.PrintOnly is false in edit mode and true in add mode.
                PrintHelper.PrintOnly = false;
            }
            else
            {
                // Leaving edit mode resets the date to now and takes the next serial number, so
                // the editor starts a new receipt.
                dtpDateTime.Value = DateTime.Now;
                lastDateTime = dtpDateTime.Value;
                lastNO = SystemApp.SerialNo.GetNextSerialNo();
                txtNo.Text = lastNO;
                btnSave.Text = @"保存收据|Ctrl+S";
                groupInput.BackColor = customerBackColor;
                groupBox5.BackColor = customerBackColor;
                PrintHelper.PrintOnly = true;
            }
        }

        private void btnDisabled_Click(object sender, EventArgs e)
        {
            // The caption again holds the state: a caption containing the undo word means the mode
            // is on, so this click turns it off. Both branches set DisabledMode, the caption and
            // the DisabledMode environment variable together.
            if (btnDisabled.Text.Trim().Contains("撤销"))
            {
                DisabledMode = false;
                btnDisabled.Text = "❤.启动多开|Ctrl+W";
                Environment.SetEnvironmentVariable("DisabledMode", "false");
                MyMessageBox.ShowBalloonTip("已经关闭多开。重启程序以全面生效");
                return;
            }

            DisabledMode = true;
            btnDisabled.Text = "❤.撤销多开|Ctrl+W";
            Environment.SetEnvironmentVariable("DisabledMode", "true");
            MyMessageBox.ShowBalloonTip("已经开启多开。重启程序以全面生效");
        }

        private void btnDatabase_Click(object sender, EventArgs e)
        {
            // PointToScreen converts from this form's client area, so the menu opens at the form's
            // left edge just under the button.
            cmsDatabase.Show(PointToScreen(new Point(0, btnDatabase.Bottom)), ToolStripDropDownDirection.BelowRight);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Export needs a selection; rows whose number finds no record are dropped, and an
            // empty result stops here.
            if (dataGridView1.SelectedRows.Count == 0)
            {
                MyMessageBox.ShowInformation("请先选中要导出的收据");
                return;
            }

            MyPrintRecord[] records = dataGridView1.SelectedRows.Cast<DataGridViewRow>().Select(row =>
                    EntityHelper.CreateHelper().FindRecord(row.Cells[0].Value.ToString().Trim()).Return)
                .Where(o => o != null)
                .ToArray();
            if (records.Length == 0)
            {
                MyMessageBox.ShowError("你选择的行中，找不到收据数据，请重试！");
                return;
            }

            MyPrintRecord record = records[0];
            // Every mode writes into this workbook loaded from the template in the startup folder,
            // starting at row 1 of the first sheet, so the template's row 0 is left as it is.
            IWorkbook workbook = NpoiWorkbook.CreateWorkbook(path: Application.StartupPath + @"\收据模板.xlsx");
            if (workbook == null)
            {
                MyMessageBox.ShowError("找不到导出模板：" + (Application.StartupPath + @"\收据模板.xlsx"));
                return;
            }

            // The dialog returns the chosen caption in User and a second value in Password, and
            // both must be present. The caption's position in this list picks the case; an unknown
            // caption gives -1, which matches no case.
            List<string> types = new List<string> {"腾讯文档在线上传", "Excel文件更新", "保存并导出excel", "导出到我的云图"};
            ShowDialogForm form = new ShowDialogForm("你希望实现什么样的导出操作?", types);
            if (form.ShowDialog() != DialogResult.OK)
                return;
            if (string.IsNullOrEmpty(form.User) || string.IsNullOrEmpty(form.Password))
            {
                MyMessageBox.ShowError("请选择具体的导出方式");
                return;
            }

            int modeIndex = types.IndexOf(form.User);

            switch (modeIndex)
            {
                // Mode 0 writes one row with 15 columns per receipt detail, then a save dialog
                // writes the workbook to the chosen file; cancelling that dialog writes nothing.
                case 0:
                    if (MyMessageBox.ShowQuest(
                            "已知腾讯文档宏命令执行导出数据需要50-70秒之间。如果数据量非常多，或【我们正处于共享会议】中，可能会导出失败。将数据分期导出可以解决问题，数据不会有遗漏，是否继续？") !=
                        DialogResult.Yes)
                        break;
                    // path, sheet and cellStyle are declared here, but the whole switch block is
                    // one scope, so cases 1 and 3 assign and reuse them.
                    string path = null;
                    var sheet = workbook.GetSheetAt(0);
                    var cellStyle = GetCellStyle();
                    int rowIndex = 1;
                    foreach (MyPrintRecord record2 in records)
                    {
                        // Details are written in list order, so rows appear receipt by receipt.
                        record2.Details.DoItem(detail =>
                        {
                            // A failing row is reported and the loop goes on with the next detail;
                            // rowIndex has already advanced, so a failed row's index is not
                            // reused.
                            try
                            {
                                var row = sheet.CreateRow(rowIndex++);

                                var cell = row.CreateCell(0);
                                cell.SetCellValue("青禾平台对账单" + "\n" +
                                                  "青禾营造公司 远山材料公司");
                                cell.CellStyle = cellStyle;

                                cell = row.CreateCell(1);
                                cell.SetCellValue(record2.No);

                                cell = row.CreateCell(2);
                                cell.SetCellValue(record2.ReceiptTime);

                                cell = row.CreateCell(3);
                                cell.SetCellValue(record2.Customer);

                                cell = row.CreateCell(4);
                                cell.SetCellValue(detail.Count ?? 0);

                                cell = row.CreateCell(5);
                                cell.SetCellValue(detail.Amount ?? 0);

                                cell = row.CreateCell(6);
                                cell.SetCellValue(detail.Unit);

                                cell = row.CreateCell(7);
                                cell.SetCellValue(detail.Name);

                                cell = row.CreateCell(8);
                                cell.SetCellValue(detail.Remark);

                                cell = row.CreateCell(9);
                                cell.SetCellValue("远山材料商行");

                                cell = row.CreateCell(10);
                                cell.SetCellValue(detail.Price ?? 0);

                                cell = row.CreateCell(11);
                                cell.SetCellValue(detail.IsPrint);

                                cell = row.CreateCell(12);
                                cell.SetCellValue(detail.Currency);

                                cell = row.CreateCell(13);
                                cell.SetCellValue(detail.IsVAT);

                                cell = row.CreateCell(14);
                                cell.SetCellValue(detail.Delivery);

                                // Each data row is 76.8 points tall, as in the other modes.
                                row.HeightInPoints = 76.8f;
                            }
                            catch (Exception ex)
                            {
                                MyMessageBox.ShowError(ex.Message);
                            }
                        });
                        // The estimate assumes seven rows per receipt and eight rows a second: for
                        // 8 receipts it says 56 rows and 7 to 12 seconds. It is shown once per
                        // receipt, inside the loop.
                        MyMessageBox.ShowBalloonTip(
                            $"一次{records.Length * 7}行数据， 耗时{records.Length * 7 / 8}-{records.Length * 7 / 8 + 5}秒以上，请耐心等待收据数据上载完成，期间其它有关腾讯的操作都请耐心等待！等收据返回且数据没有错误后，再进行其它操作。将数据分批可以解决问题~");
                    }

                    // The workbook is written only if the user confirms a file name, and
                    // FileMode.Create replaces an existing file.
                    using (SaveFileDialog saveDialog = new SaveFileDialog { Filter = "Excel文件|*.xlsx", FileName = "收据导出.xlsx" })
                        if (saveDialog.ShowDialog() == DialogResult.OK)
                            using (FileStream stream = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                                workbook.Write(stream);
                    break;
                // Mode 1 replaces the desktop template file with the startup template plus the new
                // rows, after the user confirms the file is closed; a missing desktop file stops
                // it.
                case 1:
                    if (MyMessageBox.ShowQuest("继续操作之前，请先确认收据模板已经在桌面关闭，是否继续？") != DialogResult.Yes)
                        break;
                    path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\收据模板.xlsx";
                    if (!File.Exists(path))
                    {
                        MyMessageBox.ShowError("找不到文件:" + path);
                    }
                    else
                    {
                        sheet = workbook.GetSheetAt(0);
                        cellStyle = GetCellStyle();
                        var row1Update = 1;
                        // Rows carry 11 columns with column 5 left blank; the anonymous type
                        // gathers the receipt and detail fields for each row.
                        records.DoItem(r =>
                            r.Details.Select(o => new
                            {
                                Text = "青禾平台对账单" + "\n" +
                                       "青禾营造公司 远山材料公司",
                                r.No,
                                r.ReceiptTime,
                                r.Customer,
                                o.Count,
                                o.Unit,
                                o.Name,
                                o.Remark,
                                shop = "远山材料商行",
                                o.Price
                            }).DoItem(o =>
                            {
                                var row = sheet.CreateRow(row1Update++);
                                var cell = row.CreateCell(0);
                                cell.SetCellValue(o.Text);
                                cell.CellStyle = cellStyle;

                                cell = row.CreateCell(1);
                                cell.SetCellValue(o.No);

                                cell = row.CreateCell(2);
                                cell.SetCellValue(o.ReceiptTime);

                                cell = row.CreateCell(3);
                                cell.SetCellValue(o.Customer);

                                cell = row.CreateCell(4);
                                cell.SetCellValue(o.Count ?? 0);

                                cell = row.CreateCell(5);
                                cell.SetCellValue("");

                                cell = row.CreateCell(6);
                                cell.SetCellValue(o.Unit);

                                cell = row.CreateCell(7);
                                cell.SetCellValue(o.Name);

                                cell = row.CreateCell(8);
                                cell.SetCellValue(o.Remark);

                                cell = row.CreateCell(9);
                                cell.SetCellValue(o.shop);

                                cell = row.CreateCell(10);
                                cell.SetCellValue(o.Price ?? 0);

                                row.HeightInPoints = 76.8f;
                                // The whole workbook is written after each row, replacing the file
                                // every time, so the file holds every row once the last write
                                // succeeds; a failed write is shown and the loop goes on.
                                try
                                {
                                    using (FileStream stream =
                                        new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                                    {
                                        workbook.Write(stream);
                                        stream.Close();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MyMessageBox.ShowError(ex.Message);
                                }
                            }));
                        MyMessageBox.ShowBalloonTip("更新【" + records.Length * 2 + "】数据到桌面的Exce中!");
                    }

                    break;
                // Mode 2 sets each receipt's customer to the dialog's second value, writes typed
                // cells with the date in the current culture's short form, saves the receipts
                // through EntityHelper, then offers a save dialog.
                case 2: // 保存并导出excel
                    var row2Export = 1;
                    var sheet2Export = workbook.GetSheetAt(0);
                    var cellStyle2Export = GetCellStyle();
                    foreach (var record2Export in records)
                    {
                        record2Export.Details.DoItem(o =>
                        {
                            // The customer override comes before the row is written, so column 3
                            // shows the dialog value.
                            record2Export.Customer = form.Password;
                            var row = sheet2Export.CreateRow(row2Export++);
                            var cell = row.CreateCell(0, CellType.String);
                            cell.SetCellValue("远山材料商行");
                            cell.CellStyle = cellStyle2Export;

                            cell = row.CreateCell(1, CellType.String);
                            cell.SetCellValue(record2Export.No);

                            cell = row.CreateCell(2, CellType.String);
                            cell.SetCellValue(record2Export.ReceiptTime.ToString("d"));

                            cell = row.CreateCell(3, CellType.String);
                            cell.SetCellValue(record2Export.Customer ?? "");

                            cell = row.CreateCell(4, CellType.Numeric);
                            cell.SetCellValue((o.Count == null ? 0 : o.Count.Value));

                            cell = row.CreateCell(5);
                            cell.SetCellValue("");

                            cell = row.CreateCell(6, CellType.String);
                            cell.SetCellValue(o.Unit ?? "");

                            cell = row.CreateCell(7, CellType.String);
                            cell.SetCellValue(o.Name);

                            cell = row.CreateCell(8, CellType.String);
                            cell.SetCellValue(o.Remark ?? "");

                            cell = row.CreateCell(9, CellType.String);
                            // Column 9 takes the detail's own Customer, not the receipt's.
                            cell.SetCellValue(o.Customer ?? "");

                            cell = row.CreateCell(10, CellType.Numeric);
                            cell.SetCellValue(o.Price ?? 0);

                            cell = row.CreateCell(11, CellType.Numeric);
                            cell.SetCellValue(o.Delivery);

                            row.HeightInPoints = 76.8f;
                            // Saves the receipts through EntityHelper.SaveRecord, so the
                            // overridden customer is stored too.
                            records.DoItem(EntityHelper.CreateHelper().SaveRecord);
                        });
                    }

                    using (SaveFileDialog saveDialog = new SaveFileDialog { Filter = "Excel文件|*.xlsx", FileName = "收据导出.xlsx" })
                        if (saveDialog.ShowDialog() == DialogResult.OK)
                            using (FileStream stream = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.ReadWrite))
                                workbook.Write(stream);
                    break;
                // Mode 3 writes to a fixed workbook under My Documents and rewrites it after each
                // row as in mode 1; FileMode.Create makes the file if it is missing, but its
                // folder must exist, and a failed write is shown for that row.
                case 3:
                    if (MyMessageBox.ShowQuest("继续操作之前,请先确认【我的云图】已经在桌面关闭，是否继续？") != DialogResult.Yes)
                        break;
                    path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\我的云图\数据产品贸易.xlsx";
                    sheet = workbook.GetSheetAt(0);
                    cellStyle = GetCellStyle();
                    var row3Cloud = 1;
                    records.DoItem(r =>
                        r.Details.DoItem(o =>
                        {
                            var row = sheet.CreateRow(row3Cloud++);
                            // A null row is skipped, but its index has already been used up.
                            if (row != null)
                            {
                                var cell = row.CreateCell(0);
                                cell.SetCellValue("云图平台对账");
                                cell.CellStyle = cellStyle;

                                cell = row.CreateCell(1);
                                cell.SetCellValue(r.No);

                                cell = row.CreateCell(2);
                                cell.SetCellValue(r.ReceiptTime);

                                cell = row.CreateCell(3);
                                cell.SetCellValue(r.Customer);

                                cell = row.CreateCell(4);
                                // The amount goes in as text here; a null Amount becomes an empty
                                // string.
                                cell.SetCellValue(o.Amount.ToString());

                                cell = row.CreateCell(5);
                                cell.SetCellValue("");

                                cell = row.CreateCell(6);
                                cell.SetCellValue(o.Unit);

                                cell = row.CreateCell(7);
                                cell.SetCellValue(o.Name);

                                cell = row.CreateCell(8);
                                cell.SetCellValue(o.Remark);

                                cell = row.CreateCell(9);
                                cell.SetCellValue("远山材料商行");

                                cell = row.CreateCell(10);
                                cell.SetCellValue(o.Price ?? 0);

                                row.HeightInPoints = 76.8f;
                                try
                                {
                                    using (FileStream stream =
                                        new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                                    {
                                        workbook.Write(stream);
                                        stream.Close();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MyMessageBox.ShowError(ex.Message);
                                }
                            }
                        }));
                    MyMessageBox.ShowBalloonTip("更新【" + records.Length * 2 + "】数据到桌面的Exce中!");
                   
                    break;
            }
        }

        #endregion

        #region 类方法

        /// <summary>
        /// Recomputes one row and then the totals; rowIndex picks the row in RowGroup and defaults
        /// to the first. The first block only warns: when another row's amount parses to
        /// InfoHandlerHelper.FreePrice, an error is shown and false is handed back to Do.
        /// </summary>
        private void ReTotalRowAmount(int rowIndex = 0)
        {
            #region 附加条件判断
            double price;
            double count;
            RowGroup[rowIndex].Amount.Do(obj =>
            {
                for (int i = 0; i < RowGroup.Length; i++)
                {
                    string text = RowGroup[i].Amount.Text.Trim();
                    if (string.IsNullOrEmpty(text) == false &&
                        double.TryParse(text, out price) &&
                        rowIndex != i &&
                        price == InfoHandlerHelper.FreePrice)
                    {
                        MyMessageBox.ShowError(
                            @"之前行的【单价】已经为【0】。请确认程序的修改导致其它行的金额都为0，确实需要产品免费送，请到【无印象处】手动设置金额");
                        return false;
                    }
                }

                return true;
            });
            #endregion

            // 计费方式
            if (EnumHelper.GetDescription(BillingMethod.NotSure) == cmbBilling.Text.Trim()) {
                // When the billing combo shows the NotSure description, the row amount becomes
                // price times count, but only when both parse; count 3 and price 2.5 give 7.5, and
                // otherwise the amount text is kept.
                RowGroup[rowIndex].Amount.Do(obj => {
                    RowGroup[rowIndex].Count.Do(txt => {
                        if (double.TryParse(txt.Text.Trim(), out count)) {
                            RowGroup[rowIndex].Price.Do(txtPrice => {
                                if (double.TryParse(txtPrice.Text.Trim(), out price))
                                    obj.Text = Convert.ToString(price * count);
                            });
                        }
                    });
                    return true;
                });
            }

            // 合计金额
            txtAmount.Do(obj =>
                obj.Text = Convert.ToString(RowGroup.Select(o => o.Amount.Text.GetMyText()).Where(o => {
                    // The total sums only amounts that pass IsDouble and are not negative, so
                    // amounts 10, -3 and 2.5 give 12.5 and blank rows add nothing; HansCaculate
                    // then fills the Chinese-numeral amount from that total.
                    return o.IsDouble() && double.Parse(o) >= 0;
                }).Sum(double.Parse)));

            // 大写金额
            SystemApp.HansCaculate.DoHandler(new HansCaculateParament
            {
                TextBox = txtAmount,
                Strategies = Strategies,
                AmountChinese = txtAmountHans
            });
        }

        /// <summary>
        /// Gives the same totals as the end of ReTotalRowAmount without touching any row amount:
        /// the non-negative sum, then the Chinese-numeral text through HansCaculate.
        /// </summary>
        private void ReToalAllAmount()
        {
            // 合计金额
            txtAmount.Do(obj =>
                obj.Text = Convert.ToString(RowGroup.Select(o => o.Amount.Text.GetMyText()).Where(o => { return o.IsDouble() && double.Parse(o) >= 0; }).Sum(double.Parse)));

            // 大写金额
            SystemApp.HansCaculate.DoHandler(new HansCaculateParament
            {
                TextBox = txtAmount,
                Strategies = Strategies,
                AmountChinese = txtAmountHans
            });
        }

        /// <summary>
        /// Only the four- and six-row radio buttons are handled; with neither checked, nothing
        /// changes.
        /// </summary>
        private void ChangeRowsCount()
        {
            if (rdo4Rows.Checked == true)
            {
                SelectGoods(4);
            }
            else if (rdo6Rows.Checked == true)
            {
                SelectGoods(6);
            }
        }

        /// <summary>
        /// Hides and clears rows 5 and 6 and hides the panel before showing what the count allows,
        /// so going from six rows to four discards what was typed in rows 5 and 6. A count other
        /// than 4 or 6 leaves the panel hidden.
        /// </summary>
        private void SelectGoods(int rows)
        {
            this.panelRecordContent.Visible = false;
            this.txtR5Name.Visible = false;
            this.txtR5Name.Text = "";
            this.cmbR5Unit.Visible = false;
            this.cmbR5Unit.Text = "";
            this.txtR5Count.Visible = false;
            this.txtR5Count.Text = "";
            this.txtR5Price.Visible = false;
            this.txtR5Price.Text = "";
            this.txtR5Amount.Visible = false;
            this.txtR5Amount.Text = "";
            this.cmbR5Remark.Visible = false;
            this.cmbR5Remark.Text = "";
            this.btnR5Browse.Visible = false;
            this.btnR6Browse.Visible = false;
            this.txtR6Name.Visible = false;
            this.txtR6Name.Text = "";
            this.cmbR6Unit.Visible = false;
            this.cmbR6Unit.Text = "";
            this.txtR6Count.Visible = false;
            this.txtR6Count.Text = "";
            this.txtR6Price.Visible = false;
            this.txtR6Price.Text = "";
            this.txtR6Amount.Visible = false;
            this.txtR6Amount.Text = "";
            this.cmbR6Remark.Visible = false;
            this.cmbR6Remark.Text = "";
            if (rows == 4)
            {
                this.panelRecordContent.Visible = true;
            }
            if (rows == 6)
            {
                this.panelRecordContent.Visible = true;
                this.txtR5Name.Visible = true;
                this.cmbR5Unit.Visible = true;
                this.txtR5Count.Visible = true;
                this.txtR5Price.Visible = true;
                this.txtR5Amount.Visible = true;
                this.cmbR5Remark.Visible = true;
                this.btnR5Browse.Visible = true;
                this.txtR6Name.Visible = true;
                this.cmbR6Unit.Visible = true;
                this.txtR6Count.Visible = true;
                this.txtR6Price.Visible = true;
                this.txtR6Amount.Visible = true;
                this.cmbR6Remark.Visible = true;
                this.btnR6Browse.Visible = true;
            }
        }

        /// <summary>
        /// Builds one detail for each RowGroup entry; a length is never negative, so blank rows are
        /// kept too. Count becomes a nullable int and price and amount become nullable floats, with
        /// the conversion left to the GetMy helpers.
        /// </summary>
        private List<MyPrintRecordDetail> GetDetails()
        {
            List<MyPrintRecordDetail> allDetails = new List<MyPrintRecordDetail>();
            RowGroup.Where(row =>
                row.Name.Text.GetMyText().Length >= 0
            ).ToList().DoItem(row => allDetails.Add(new MyPrintRecordDetail
            {
                No = txtNo.Text,
                Name = row.Name.Text.GetMyText(),
                Unit = row.Unit.Text.GetMyText(),
                Count = row.Count.Text.GetMyNullableInt(),
                Price = row.Price.Text.GetMyNullableFloat(),
                Amount = row.Amount.Text.GetMyNullableFloat(),
                Remark = row.Remark.Text.GetMyText()
            }));
            return allDetails;
        }

        /// <summary>
        /// Time is the moment of conversion while ReceiptTime is the picked date; Detail repeats
        /// row 1's name, and Signature is the current user.
        /// </summary>
        private MyPrintRecord ConvertReceiptModel()
        {
            List<MyPrintRecordDetail> allDetails = GetDetails();
            MyPrintRecord record = new MyPrintRecord
            {
                Time = DateTime.Now,
                Detail = txtR1Name.Text.Trim(),
                No = txtNo.Text.Trim(),
                ReceiptTime = dtpDateTime.Value,
                Customer = cmbCustomer.Text.Trim(),
                Company = txtCompany.Text.Trim(),
                Amount = txtAmount.Text.Trim().GetMyNullableFloat(),
                AmountChinese = txtAmountHans.Text.Trim(),
                People1 = cmbPeople1.Text.Trim(),
                People2 = cmbPeople2.Text.Trim(),
                People3 = cmbPeople3.Text.Trim(),
                Details = allDetails,
                Signature = SystemApp.UserName
            };
            return record;
        }

        private bool CheckInput()
        {
            // Fails at once when IsDoNOE holds for the trimmed number; only otherwise is
            // MyMessageBox.ShowError called with the three people combos, and its result decides.
            return !txtNo.Text.Trim().IsDoNOE() && MyMessageBox.ShowError(cmbPeople1, cmbPeople2, cmbPeople3);
        }

        /// <summary>
        /// Saves through EntityHelper and, only if that works, stores the common field values as
        /// nouns, reloads the history and sets OperateRecord on Instance. The success hint appears
        /// only when the save works and showSuccessTip is true; a failed save returns false with no
        /// hint from here.
        /// </summary>
        public static bool SaveRecord(MyPrintRecord record, bool showSuccessTip = true)
        {
            bool saved = EntityHelper
                .CreateHelper()
                .SaveRecord(record);
            saved.Filter(o => showSuccessTip)
                .Do(_ => MyMessageBox.ShowHintMessage("【" + record.No + "】保存成功"));
            if (!saved)
                return false;
            //保存历史数据
            AutoSaveInfo(record);
            Instance.SearchHistory();
            Instance.OperateRecord = true;
            return true;
        }

        /// <summary>
        /// 保存常用的数据，如果没有就插入，如果有就更新
        /// </summary>
        /// <param name="record"></param>
        private static void AutoSaveInfo(MyPrintRecord record)
        {
            // Each field maps to one noun type, and Detail is saved both as a product and as a
            // remark. Null or empty names are skipped, so blank fields add no nouns.
            new List<MyNoun>
            {
                new MyNoun { NounType = NounType.客户, Name = record.Customer },
                new MyNoun { NounType = NounType.产品, Name = record.Detail },
                new MyNoun { NounType = NounType.单位, Name = record.Company },
                new MyNoun { NounType = NounType.Tips, Name = record.Tips },
                new MyNoun { NounType = NounType.项目, Name = record.Project },
                new MyNoun { NounType = NounType.工作, Name = record.People2 },
                new MyNoun { NounType = NounType.检查, Name = record.People3 },
                new MyNoun { NounType = NounType.总结, Name = record.People1 },
                new MyNoun { NounType = NounType.备注, Name = record.Detail }
            }.Where(noun => noun.Name != null && !noun.Name.Trim().IsDoNOE()).DoItem(noun =>
            {
                EntityHelper.CreateHelper().SaveNoun(noun);
            });
        }

        private void SearchHistory()
        {
            // The time range index packs two choices: odd indexes sort ascending, and indexes 0
            // and 1 filter by receipt time. Index 3, for example, gives ascending order with
            // IsTimeReceipt false.
            MyPrintRecordFilter filter = new MyPrintRecordFilter
            {
                IsAscending = Convert.ToBoolean(cmbTimeRange.SelectedIndex % 2),
                IsTimeReceipt = cmbTimeRange.SelectedIndex / 2 == 0
            };
            filterOfOrder = filter;
            BindHistory(filter);
        }


        /// <summary>
        /// Queries the record view twice: the returned result fills the grid, and the second call's
        /// callback builds the summary from ReturnArray[1], the row count and the sum of the Amount
        /// column, using 0 when that sum is DBNull, as with an empty table.
        /// </summary>
        private void BindHistory(MyPrintRecordFilter filter)
        {
            EntityHelper.CreateHelper().FindRecordView(filter, null)
                .Do(result => dataGridView1.DataSource = result.ReturnArray[0]);
            EntityHelper.CreateHelper().FindRecordView(filter, result =>
                {
                    DataTable table = (DataTable) result.ReturnArray[0];
                    txtTitle.Text = "作废" + result.ReturnArray[1] + "笔；当前实际" + table.Rows.Count +
                                    "笔；有效金额" + (table.Compute("Sum(Amount)", "") is DBNull ? 0 : Convert.ToDouble(table.Compute("Sum(Amount)", "").ToString()));
                });
        }

        /// <summary>
        /// Copies a stored receipt into the editor field by field, the reverse of
        /// ConvertReceiptModel. It reads Details[0] to Details[5] directly, so the record must hold
        /// at least six details, and null numbers become empty text. The last* fields keep the
        /// loaded number, time, company and customer.
        /// </summary>
        private void BindRecord(MyPrintRecord record)
        {
            cmbCustomer.Text = record.Customer;
            txtCompany.Text = record.Company;
            txtNo.Text = record.No;
            dtpDateTime.Value = record.ReceiptTime;
            cmbR1Unit.Text = record.Details[0].Unit;
            txtR1Name.Text = record.Details[0].Name;
            txtR1Count.Text = record.Details[0].Count == null ? "" : record.Details[0].Count.ToString();
            txtR1Price.Text = record.Details[0].Price == null ? "" : record.Details[0].Price.ToString();
            txtR1Amount.Text = record.Details[0].Amount == null ? "" : record.Details[0].Amount.ToString();
            cmbR1Remark.Text = record.Details[0].Remark;
            cmbR2Unit.Text = record.Details[1].Unit;
            txtR2Name.Text = record.Details[1].Name;
            txtR2Count.Text = record.Details[1].Count == null ? "" : record.Details[1].Count.ToString();
            txtR2Price.Text = record.Details[1].Price == null ? "" : record.Details[1].Price.ToString();
            txtR2Amount.Text = record.Details[1].Amount == null ? "" : record.Details[1].Amount.ToString();
            cmbR2Remark.Text = record.Details[1].Remark;
            cmbR3Unit.Text = record.Details[2].Unit;
            txtR3Name.Text = record.Details[2].Name;
            txtR3Count.Text = record.Details[2].Count == null ? "" : record.Details[2].Count.ToString();
            txtR3Price.Text = record.Details[2].Price == null ? "" : record.Details[2].Price.ToString();
            txtR3Amount.Text = record.Details[2].Amount == null ? "" : record.Details[2].Amount.ToString();
            cmbR3Remark.Text = record.Details[2].Remark;
            cmbR4Unit.Text = record.Details[3].Unit;
            txtR4Name.Text = record.Details[3].Name;
            txtR4Count.Text = record.Details[3].Count == null ? "" : record.Details[3].Count.ToString();
            txtR4Price.Text = record.Details[3].Price == null ? "" : record.Details[3].Price.ToString();
            txtR4Amount.Text = record.Details[3].Amount == null ? "" : record.Details[3].Amount.ToString();
            cmbR4Remark.Text = record.Details[3].Remark;
            cmbR5Unit.Text = record.Details[4].Unit;
            txtR5Name.Text = record.Details[4].Name;
            txtR5Count.Text = record.Details[4].Count == null ? "" : record.Details[4].Count.ToString();
            txtR5Price.Text = record.Details[4].Price == null ? "" : record.Details[4].Price.ToString();
            txtR5Amount.Text = record.Details[4].Amount == null ? "" : record.Details[4].Amount.ToString();
            cmbR5Remark.Text = record.Details[4].Remark;
            cmbR6Unit.Text = record.Details[5].Unit;
            txtR6Name.Text = record.Details[5].Name;
            txtR6Count.Text = record.Details[5].Count == null ? "" : record.Details[5].Count.ToString();
            txtR6Price.Text = record.Details[5].Price == null ? "" : record.Details[5].Price.ToString();
            txtR6Amount.Text = record.Details[5].Amount == null ? "" : record.Details[5].Amount.ToString();
            cmbR6Remark.Text = record.Details[5].Remark;
            txtAmount.Text = record.Amount == null ? "" : record.Amount.ToString();
            txtAmountHans.Text = record.AmountChinese;
            cmbPeople1.Text = record.People1;
            cmbPeople2.Text = record.People2;
            cmbPeople3.Text = record.People3;
            // The row-count radio follows the number of details.
            if (record.Details.Count == 4)
            {
                rdo4Rows.Checked = true;
            }
            else if (record.Details.Count == 6)
            {
                rdo6Rows.Checked = true;
            }
            lastNO = record.No;
            lastDateTime = record.Time;
            lastCompany = record.Company;
            lastCustomer = record.Customer;
        }

        /// <summary>
        /// One query loads all nouns and splits them by type: 总结 feeds the first people combo and
        /// 工作 the second, the same types AutoSaveInfo uses for People1 and People2, while 单位 fills
        /// the unit lists and 备注 the remark lists.
        /// </summary>
        private void BindNoun()
        {
            EntityHelper.CreateHelper().FindNounList(new MyNounFilter(), result =>
            {
                cmbPeople1.Items.Clear();
                cmbPeople2.Items.Clear();

                cmbPeople1.Items.AddRange(result.Return.Where(o => o.NounType == NounType.总结).ToArray());
                cmbPeople2.Items.AddRange(result.Return.Where(o => o.NounType == NounType.工作).ToArray());
                BindUnitRemark(result.Return.Where(o => o.NounType == NounType.单位).Select(o => o.Name).ToArray(),
                    result.Return.Where(o => o.NounType == NounType.备注).Select(o => o.Name).ToArray());
            });
        }

        /// <summary>
        /// With a source, that list is used as given; without one, the list starts empty and the
        /// callback loads the customer nouns and refilters the items by the current text.
        /// SetComboBoxSource gets whatever listCustomers holds at that point, and the customer and
        /// company are then prefilled from the record FindRecordFirstTime returns, if any.
        /// </summary>
        public void BindCustomer(List<MyNoun> source = null)
        {
            this.listCustomers = source ?? new List<MyNoun>();
            if (source == null)
                EntityHelper.CreateHelper().FindNounList(new MyNounFilter
                {
                    NounTypes = new List<NounType> {NounType.客户}
                }, result =>
                {
                    string customer = cmbCustomer.Text;
                    listCustomers = result.Return;
                    cmbCustomer.Items.Clear();
                    cmbCustomer.Items.AddRange(
                        listCustomers.Where(o => o.Name.Contains(customer)).ToArray());
                });
            MyHelper.SetComboBoxSource(cmbCustomer, listCustomers);
            EntityHelper.CreateHelper().FindRecordFirstTime(result =>
            {
                if (result.Return != null)
                {
                    cmbCustomer.Text = result.Return.Customer;
                    txtCompany.Text = result.Return.Company;
                }
            });
        }

        #endregion
    }
}
