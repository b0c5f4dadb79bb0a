/*
 * Drives frmMain as it stands after sign-in, through the MainWindow wrapper that reads and writes
 * controls and calls handlers by field and method name. The tests cover receipt totals, numbering,
 * saving, history listing, voiding, deleting and closing. SaveReceipt is the common path: it
 * starts a new receipt, fills customer, time, the three people fields and one name, count and
 * price row per pair, saves, and returns the number the form showed. All tests work on the
 * database TestEnv.Open sets up, so those that change settings or login rows put them back in
 * finally blocks or afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Client;
using Entity;
using Xunit;

namespace ReceiptExpert.Tests
{
    /// <summary>
    /// The main window, shown as the program shows it after sign-in, driven through its handlers.
    /// </summary>
    public sealed class MainWindow : IDisposable
    {
        /// <summary>
        /// The live form; tests reach through it for handlers and controls the wrapper does not
        /// cover.
        /// </summary>
        public readonly frmMain Form;

        public MainWindow()
        {
            TestEnv.Open();
            // frmMain is built with the admin user already current, as sign-in would leave it.
            ClientContent.CurrentUser = EntityHelper.CreateHelper().FindUser("admin");
            Form = new frmMain();
            Form.Show();
            // Stopping timer1 after Show keeps its ticks from firing while a test runs.
            Get<Timer>("timer1").Stop();
        }

        /// <summary>
        /// Reads a named field of the form through TestEnv.Field, cast to T, so controls can be
        /// reached without public properties.
        /// </summary>
        public T Get<T>(string field)
        {
            return TestEnv.Field<T>(Form, field);
        }

        public string Text(string field)
        {
            return Get<Control>(field).Text;
        }

        public void Set(string field, string text)
        {
            Get<Control>(field).Text = text;
        }

        /// <summary>
        /// Calls the named handler with the form as sender and returns the texts gathered during
        /// the call joined by '|', or an empty string when none appear.
        /// </summary>
        public string Click(string handler)
        {
            return string.Join("|", TestEnv.Answer(() => TestEnv.Call(Form, handler, Form, EventArgs.Empty)));
        }

        /// <summary>
        /// A new receipt with rows (count, price) for the given customer, saved with 保存收据.
        /// </summary>
        public string SaveReceipt(string customer, DateTime receiptTime, params double[][] rows)
        {
            Click("btnNew_Click");
            Set("cmbCustomer", customer);
            Get<DateTimePicker>("dtpDateTime").Value = receiptTime;
            Set("cmbPeople1", "张三");
            Set("cmbPeople2", "李四");
            Set("cmbPeople3", "王五");
            // Pair i fills the txtR(i+1) Name, Count and Price boxes: element 0 is the count,
            // element 1 the price, and the name is 货品 plus the row number.
            for (int i = 0; i < rows.Length; i++)
            {
                Set("txtR" + (i + 1) + "Name", "货品" + (i + 1));
                Set("txtR" + (i + 1) + "Count", rows[i][0].ToString());
                Set("txtR" + (i + 1) + "Price", rows[i][1].ToString());
            }
            // The number is read before saving because that is the number the record is stored
            // under, which FindRecord later looks up.
            string no = Text("txtNo");
            Click("btnSave_Click");
            return no;
        }

        public void Select(params string[] numbers)
        {
            DataGridView grid = Get<DataGridView>("dataGridView1");
            grid.ClearSelection();
            // Each row is selected exactly when its first cell holds one of the given numbers, so
            // handlers that act on the selection see only those receipts.
            foreach (DataGridViewRow row in grid.Rows)
                row.Selected = numbers.Contains(row.Cells[0].Value.ToString());
        }

        public void Dispose()
        {
            // Disposing closes the form; a later MainWindow builds a new frmMain on the same
            // database.
            Form.Dispose();
        }
    }

    public class ReceiptTests
    {
        [Fact]
        public void RowsAreTotalledWithTheAmountInCapitals()
        {
            using (MainWindow main = new MainWindow())
            {
                main.Click("btnNew_Click");
                main.Set("txtR1Count", "3");
                main.Set("txtR1Price", "12.5");
                main.Set("txtR2Count", "2");
                main.Set("txtR2Price", "7");
                // 3 × 12.5 = 37.5 and 2 × 7 = 14, so the total is 51.5, written in capitals as
                // 伍拾壹元伍角.
                Assert.Equal("37.5", main.Text("txtR1Amount"));
                Assert.Equal("51.5", main.Text("txtAmount"));
                Assert.Equal("伍拾壹元伍角", main.Text("txtAmountHans"));
            }
        }

        [Fact]
        public void NumbersFollowPrefixDateAndSavedReceipts()
        {
            using (MainWindow main = new MainWindow())
            {
                // Prefix and date-part settings are set straight on CustomConfig and restored in
                // finally so other tests get plain numbers.
                CustomConfig.NoPreString = "NUM";
                CustomConfig.NoPreDateTime = true;
                string prefix = "NUM" + DateTime.Now.ToString("yyyyMMdd");
                try
                {
                    string first = main.SaveReceipt("编号客户", DateTime.Now, new[] { 1.0, 1.0 });
                    // With prefix NUM and the date part on, the saved receipt is NUM, today's
                    // yyyyMMdd and 001; because it was saved, the next new receipt counts on to
                    // 002.
                    Assert.Equal(prefix + "001", first);
                    main.Click("btnNew_Click");
                    Assert.Equal(prefix + "002", main.Text("txtNo"));
                }
                finally
                {
                    CustomConfig.NoPreString = null;
                    CustomConfig.NoPreDateTime = false;
                }
            }
        }

        [Fact]
        public void SavedReceiptComesBackWithItsRowsAndNouns()
        {
            using (MainWindow main = new MainWindow())
            {
                string no = main.SaveReceipt("保存客户", DateTime.Now, new[] { 3, 12.5 }, new[] { 2.0, 7 });
                MyPrintRecord record = EntityHelper.CreateHelper().FindRecord(no).Return;
                Assert.Equal("保存客户", record.Customer);
                Assert.Equal(51.5f, record.Amount);
                Assert.Equal("伍拾壹元伍角", record.AmountChinese);
                // Details come back as six entries with the unused rows blank, although only two
                // rows were filled.
                Assert.Equal(new[] { "货品1", "货品2", "", "", "", "" }, record.Details.Select(d => d.Name));
                Assert.Equal(37.5f, record.Details[0].Amount);
                Assert.Contains(main.Get<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>(), r => r.Cells[0].Value.ToString() == no);
                // Saving also records the customer and the people names as nouns, customer under
                // 客户 and the first person under 总结.
                var nouns = EntityHelper.CreateHelper().FindNounList(new MyNounFilter(), null).Return;
                Assert.Contains(nouns, n => n.NounType == NounType.客户 && n.Name == "保存客户");
                Assert.Contains(nouns, n => n.NounType == NounType.总结 && n.Name == "张三");
            }
            // A second window must load the saved customer into its customer box, so the noun list
            // is read back at start.
            using (MainWindow again = new MainWindow())
                Assert.Contains(again.Get<ComboBox>("cmbCustomer").Items.Cast<object>(), o => o.ToString() == "保存客户");
        }

        [Fact]
        public void EmptyPeopleFieldIsRefusedByName()
        {
            using (MainWindow main = new MainWindow())
            {
                main.Click("btnNew_Click");
                string no = main.Text("txtNo");
                main.Set("cmbPeople1", "");
                main.Set("cmbPeople2", "李四");
                // An empty 收款人 field stops the save with a message naming it, and no record is
                // stored under the shown number.
                Assert.Contains("收款人", main.Click("btnSave_Click"));
                Assert.Null(EntityHelper.CreateHelper().FindRecord(no).Return);
            }
        }
    }

    public class HistoryTests
    {
        [Fact]
        public void ListOrderVoidDeleteAndSummary()
        {
            using (MainWindow main = new MainWindow())
            {
                // Records are cleared so the list holds only the three receipts saved below.
                EntityHelper.CreateHelper().ClearRecords();
                // Receipt times are third, first and second day in save order. Receipt a totals 7
                // × 12.3 + 6 × 1.5 = 95.1, b 20 and c 41.7, so the total is 156.8.
                string a = main.SaveReceipt("甲", new DateTime(2026, 1, 3), new[] { 7, 12.3 }, new[] { 6, 1.5 });
                string b = main.SaveReceipt("乙", new DateTime(2026, 1, 1), new[] { 1.0, 20 });
                string c = main.SaveReceipt("丙", new DateTime(2026, 1, 2), new[] { 1.0, 41.7 });
                ComboBox range = main.Get<ComboBox>("cmbTimeRange");
                Func<string[]> listed = () => main.Get<DataGridView>("dataGridView1").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToArray();
                // Index 0 lists the latest receipt time first (a, c, b), index 1 the earliest
                // first (b, c, a), and index 3 gives save order (a, b, c).
                range.SelectedIndex = 0;
                main.Click("btnSearch_Click");
                Assert.Equal(new[] { a, c, b }, listed());
                range.SelectedIndex = 1;
                main.Click("btnSearch_Click");
                Assert.Equal(new[] { b, c, a }, listed());
                range.SelectedIndex = 3;
                main.Click("btnSearch_Click");
                Assert.Equal(new[] { a, b, c }, listed());

                main.Select(b);
                // Voiding sets State to 1 and keeps the record listed. The title shows one void,
                // three actual, and 156.8 − 20 = 136.8 valid.
                main.Click("tsmi作废_Click");
                Assert.Equal(1, EntityHelper.CreateHelper().FindRecord(b).Return.State);
                Assert.Equal("作废1笔；当前实际3笔；有效金额136.8", main.Text("txtTitle"));
                // The first listed row is a, whose amount column shows 95.1.
                Assert.Equal("95.1", main.Get<DataGridView>("dataGridView1").Rows[0].Cells[3].FormattedValue);

                main.Select(c);
                // Deleting removes the record and its record_details rows. The title drops to two
                // actual receipts and 136.8 − 41.7 = 95.1.
                main.Click("tsmi删除_Click");
                Assert.Null(EntityHelper.CreateHelper().FindRecord(c).Return);
                Assert.Equal(0, EntityHelper.Database.Query("SELECT * FROM record_details WHERE No = @p0", c).Rows.Count);
                Assert.Equal(new[] { a, b }, listed());
                Assert.Equal("作废1笔；当前实际2笔；有效金额95.1", main.Text("txtTitle"));
            }
        }

        [Fact]
        public void ShownReceiptBringsItsCompany()
        {
            using (MainWindow main = new MainWindow())
            {
                // txtCompany is typed before each save, so each receipt keeps its own company.
                // Viewing b and then a must bring back a's company, not the last one typed.
                main.Set("txtCompany", "甲单位");
                string a = main.SaveReceipt("甲", DateTime.Now, new[] { 1.0, 1 });
                main.Set("txtCompany", "乙单位");
                string b = main.SaveReceipt("乙", DateTime.Now, new[] { 1.0, 2 });
                main.Select(b);
                main.Click("tsmi查看明细_Click");
                main.Select(a);
                main.Click("tsmi查看明细_Click");
                Assert.Equal("甲单位", main.Text("txtCompany"));
            }
        }

        [Fact]
        public void TickedClickShowDetailFillsTheFormAndKeepsTheList()
        {
            using (MainWindow main = new MainWindow())
            {
                string a = main.SaveReceipt("单击客户", DateTime.Now, new[] { 2.0, 3 });
                main.SaveReceipt("别的客户", DateTime.Now, new[] { 1.0, 1 });
                DataGridView grid = main.Get<DataGridView>("dataGridView1");
                int rows = grid.Rows.Count;
                // With ckbClickShowDetail ticked, selecting a row alone loads that receipt into
                // the form without any dialog text, and the grid keeps its row count.
                main.Get<CheckBox>("ckbClickShowDetail").Checked = true;
                Assert.Equal("", string.Join("|", TestEnv.Answer(() => main.Select(a))));
                Assert.Equal(a, main.Text("txtNo"));
                Assert.Equal("单击客户", main.Text("cmbCustomer"));
                Assert.Equal(rows, grid.Rows.Count);
            }
        }

        [Fact]
        public void VoidReceiptIsNotEditable()
        {
            using (MainWindow main = new MainWindow())
            {
                string no = main.SaveReceipt("作废客户", DateTime.Now, new[] { 1.0, 5 });
                MyPrintRecord record = EntityHelper.CreateHelper().FindRecord(no).Return;
                // State 1 marks the record void, the same value the 作废 handler writes.
                record.State = 1;
                record.Save();
                // Edit then New leaves the form on a fresh receipt before the double-click is
                // tried.
                main.Click("btnEdit_Click");
                main.Click("btnNew_Click");
                main.Select(no);
                string message = string.Join("|", TestEnv.Answer(() => TestEnv.Call(main.Form, "DataGridView1_MouseDoubleClick", main.Form, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0))));
                Assert.Contains("已经作废", message);
                // The refused double-click must leave the form showing the new number, not the
                // void receipt's.
                Assert.NotEqual(no, main.Text("txtNo"));
            }
        }

        [Fact]
        public void ClosingMarksTheLoginRowForExit()
        {
            using (MainWindow main = new MainWindow())
            {
                // A fresh login row is added so FindLastIndex returns the row this close marks.
                EntityHelper.CreateHelper().AddLoginIndex("admin");
                TestEnv.Call(main.Form, "frmMain_FormClosed", main.Form, new FormClosedEventArgs(CloseReason.UserClosing));
                MyLoginIndex index = EntityHelper.CreateHelper().FindLastIndex();
                Assert.Equal(1, index.ExitType);
                // ExitType is set back to 0 so the shared login index does not carry this test's
                // mark.
                index.ExitType = 0;
                index.Save();
            }
        }
    }
}
