/*
 * Main-window helpers for the receipt form. RowGroup ties the six detail rows' controls to row
 * indexes. The count and price handlers use those indexes to recompute row amounts, and amount
 * changes recompute the total. CreateRecord resets the form for a new receipt numbered by
 * SystemApp.SerialNo. The menu handlers change the password, back up, restore or clear the
 * database and edit the auto-backup settings. The restore and clear handlers reload the history
 * list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    public partial class frmMain
    {
        #region 明细行

        /// <summary>
        /// 一行明细的输入控件
        /// </summary>
        private class RowControls
        {
            public TextBox Name { get; set; }
            public ComboBox Unit { get; set; }
            public TextBox Count { get; set; }
            public TextBox Price { get; set; }
            public TextBox Amount { get; set; }
            public ComboBox Remark { get; set; }
        }

        /// <summary>
        /// Cache for RowGroup, built on first access after InitializeComponent has created the
        /// controls.
        /// </summary>
        private RowControls[] rowGroup;

        /// <summary>
        /// 六行明细，依次为第 1~6 行
        /// </summary>
        private RowControls[] RowGroup
        {
            get
            {
                if (rowGroup == null)
                {
                    // The array order sets the row index used by the handlers below, so the rows
                    // must stay in order 1 to 6 to match the browse-button array.
                    rowGroup = new RowControls[]
                    {
                        new RowControls { Name = txtR1Name, Unit = cmbR1Unit, Count = txtR1Count, Price = txtR1Price, Amount = txtR1Amount, Remark = cmbR1Remark },
                        new RowControls { Name = txtR2Name, Unit = cmbR2Unit, Count = txtR2Count, Price = txtR2Price, Amount = txtR2Amount, Remark = cmbR2Remark },
                        new RowControls { Name = txtR3Name, Unit = cmbR3Unit, Count = txtR3Count, Price = txtR3Price, Amount = txtR3Amount, Remark = cmbR3Remark },
                        new RowControls { Name = txtR4Name, Unit = cmbR4Unit, Count = txtR4Count, Price = txtR4Price, Amount = txtR4Amount, Remark = cmbR4Remark },
                        new RowControls { Name = txtR5Name, Unit = cmbR5Unit, Count = txtR5Count, Price = txtR5Price, Amount = txtR5Amount, Remark = cmbR5Remark },
                        new RowControls { Name = txtR6Name, Unit = cmbR6Unit, Count = txtR6Count, Price = txtR6Price, Amount = txtR6Amount, Remark = cmbR6Remark }
                    };
                }
                return rowGroup;
            }
        }

        #endregion

        #region 状态

        /// <summary>
        /// 大写金额的写法
        /// </summary>
        public HansStrategies Strategies { get; set; } = HansStrategies.整;

        /// <summary>
        /// 编辑模式：双击历史收据填入后修改
        /// </summary>
        public bool EditMode { get; set; }

        /// <summary>
        /// 多开模式
        /// </summary>
        public bool DisabledMode { get; set; }

        /// <summary>
        /// 本次运行是否保存过收据
        /// </summary>
        public bool OperateRecord { get; set; }

        /// <summary>
        /// lastNO and lastDateTime hold the number and date that CreateRecord gave the current
        /// receipt.
        /// </summary>
        private string lastNO;
        private DateTime lastDateTime;
        private string lastCompany;
        private string lastCustomer;

        /// <summary>
        /// 输入区、历史区平时的背景色
        /// </summary>
        private Color customerBackColor = SystemColors.Control;

        #endregion

        /// <summary>
        /// 新建收据：新的编号、当前日期，清空明细与金额
        /// </summary>
        private void CreateRecord()
        {
            // The number is based on saved receipts, so calling this again before saving gives the
            // same number.
            lastNO = SystemApp.SerialNo.GetNextSerialNo();
            txtNo.Text = lastNO;
            dtpDateTime.Value = DateTime.Now;
            lastDateTime = dtpDateTime.Value;
            foreach (RowControls row in RowGroup)
            {
                row.Name.Text = "";
                row.Unit.Text = "";
                row.Count.Text = "";
                row.Price.Text = "";
                row.Amount.Text = "";
                row.Remark.Text = "";
            }
            txtAmount.Text = "";
            txtAmountHans.Text = "";
        }

        /// <summary>
        /// 导出用的单元格样式（建在最近打开的模板工作簿上）
        /// </summary>
        private NPOI.SS.UserModel.ICellStyle GetCellStyle()
        {
            // A new style is created on every call and belongs to NpoiWorkbook.Current. It must be
            // called after the template workbook is opened and used only on that workbook.
            NPOI.SS.UserModel.ICellStyle style = NpoiWorkbook.Current.CreateCellStyle();
            style.WrapText = true;
            style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            return style;
        }

        #region 控件事件

        /// <summary>
        /// Shared by the count and price boxes of all rows. The sender is found in RowGroup to get
        /// its row index, and that row's amount is recomputed.
        /// </summary>
        private void txtRowCountPrice_TextChanged(object sender, EventArgs e)
        {
            ReTotalRowAmount(Array.FindIndex(RowGroup, row => row.Count == sender || row.Price == sender));
        }

        /// <summary>
        /// A change to any row amount recomputes the grand total.
        /// </summary>
        private void txtRowAmount_TextChanged(object sender, EventArgs e)
        {
            ReToalAllAmount();
        }

        private void rdoRows_CheckedChanged(object sender, EventArgs e)
        {
            ChangeRowsCount();
        }

        /// <summary>
        /// 从保存的产品中选一个，填入该行的名称
        /// </summary>
        private void btnRowBrowse_Click(object sender, EventArgs e)
        {
            // The button's position in this array is the row index, matching the order of
            // RowGroup.
            int rowIndex = Array.IndexOf(new[] { btnR1Browse, btnR2Browse, btnR3Browse, btnR4Browse, btnR5Browse, btnR6Browse }, sender);
            // Collects the names of all saved nouns of type 产品. If there are none, the user is
            // told where to add them and no picker opens.
            List<string> goods = EntityHelper.CreateHelper().FindNounList(new MyNounFilter
            {
                NounTypes = new List<NounType> {NounType.产品}
            }, null).Return.Select(o => o.Name).ToList();
            if (goods.Count == 0)
            {
                MyMessageBox.ShowInformation("还没有保存的产品，请先在【设置】→【产品设置】中添加");
                return;
            }

            ShowDialogForm form = new ShowDialogForm("请选择产品", goods);
            // A cancel or empty selection leaves the row's name unchanged.
            if (form.ShowDialog() == DialogResult.OK && !form.User.IsDoNOE())
                RowGroup[rowIndex].Name.Text = form.User;
        }

        private void tsmi修改密码_Click(object sender, EventArgs e)
        {
            MyUser user = ClientContent.CurrentUser;
            if (user == null)
            {
                MyMessageBox.ShowError("请先登录");
                return;
            }

            InputBox oldBox = new InputBox { Text = "请输入原密码", MaxLength = 32 };
            if (oldBox.ShowDialog() != DialogResult.OK)
                return;
            // The old password is checked against the stored user record, not the in-memory copy.
            MyUser saved = EntityHelper.CreateHelper().FindUser(user.Name);
            if (saved == null || saved.Password != (oldBox.Value ?? ""))
            {
                MyMessageBox.ShowError("原密码错误");
                return;
            }

            InputBox newBox = new InputBox { Text = "请输入新密码", MaxLength = 32 };
            if (newBox.ShowDialog() != DialogResult.OK)
                return;
            // A value for which IsDoNOE is true is rejected. Otherwise the password is saved
            // exactly as typed, with no trimming.
            if (newBox.Value.IsDoNOE())
            {
                MyMessageBox.ShowError("新密码不能为空");
                return;
            }

            // Saves the new password first, then updates the in-memory user so later checks in
            // this session match the stored value.
            EntityHelper.CreateHelper().SaveUser(new MyUser { Name = user.Name, Password = newBox.Value });
            user.Password = newBox.Value;
            MyMessageBox.ShowInformation("密码修改成功");
        }

        private void tsmi备份数据库_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                Description = "请选择备份保存的目录",
                SelectedPath = CustomConfig.DbBackupDir ?? ""
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                // Manual backups are not pruned. Any exception is shown as a failure message
                // instead of being thrown.
                string file = DbBackup.Backup(dialog.SelectedPath);
                MyMessageBox.ShowInformation("备份成功：" + file);
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowError("备份失败：" + ex.Message);
            }
        }

        private void tsmi还原数据库_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Title = "请选择要还原的备份文件",
                Filter = "数据库备份 (*.db3)|*.db3|所有文件 (*.*)|*.*",
                InitialDirectory = CustomConfig.DbBackupDir ?? ""
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            // The confirmation comes after the file is chosen, so cancelling either step changes
            // nothing.
            if (MyMessageBox.ShowQuest("还原后当前的全部数据将被备份中的数据替换，确定要还原吗？") != DialogResult.Yes)
                return;
            try
            {
                // After a successful restore, the history list is reloaded from the replaced
                // database. Exceptions from validation or copying are shown as a failure message.
                DbBackup.Restore(dialog.FileName);
                SearchHistory();
                MyMessageBox.ShowInformation("还原成功");
            }
            catch (Exception ex)
            {
                MyMessageBox.ShowError("还原失败：" + ex.Message);
            }
        }

        private void tsmi自动备份设置_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                Description = "请选择自动备份的目录",
                SelectedPath = CustomConfig.DbBackupDir ?? ""
            };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // The count is asked for first, and the days only if the count was valid. A cancel or
            // bad entry at either step returns before anything is saved.
            int? count = AskPositiveNumber("最多保留的备份份数", CustomConfig.DbBackupSaveCount);
            int? days = count == null ? null : AskPositiveNumber("备份保留的天数", CustomConfig.DbBackupSaveDays);
            if (days == null)
                return;

            // Each value goes to both the persisted config and CustomConfig, so the next
            // InitializeSystem uses it without a restart.
            Config.SetValue("dbBackupDir", dialog.SelectedPath);
            CustomConfig.DbBackupDir = dialog.SelectedPath;
            Config.SetValue("dbBackupSaveCount", count.ToString());
            CustomConfig.DbBackupSaveCount = count;
            Config.SetValue("dbBackupSaveDays", days.ToString());
            CustomConfig.DbBackupSaveDays = days;
            MyMessageBox.ShowInformation("自动备份设置已保存");
        }

        /// <summary>
        /// 输入一个大于 0 的整数；取消或填写有误时为 null
        /// </summary>
        private static int? AskPositiveNumber(string title, int? value)
        {
            // The current value is shown as the default, or left empty when unset. MaxLength 4
            // limits the entry to 9999.
            InputBox box = new InputBox { Text = title, Value = Convert.ToString(value), MaxLength = 4 };
            if (box.ShowDialog() != DialogResult.OK)
                return null;
            int number;
            // Zero, negative numbers and text that is not a number are rejected with a message
            // naming the field.
            if (int.TryParse(box.Value.GetMyText(), out number) && number > 0)
                return number;
            MyMessageBox.ShowError("【" + title + "】请填写大于 0 的整数");
            return null;
        }

        private void tsmi初始化数据库_Click(object sender, EventArgs e)
        {
            if (MyMessageBox.ShowQuest("初始化将删除全部收据，且不能恢复，确定要初始化吗？") != DialogResult.Yes)
                return;
            // Clears the receipts, then reloads the history list so it shows the emptied table.
            EntityHelper.CreateHelper().ClearRecords();
            SearchHistory();
            MyMessageBox.ShowBalloonTip("数据库已初始化");
        }

        #endregion
    }
}
