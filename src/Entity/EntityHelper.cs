/*
 * Data access for the main database of receipts, their detail lines, named items, users and login
 * records. Everything goes through the static Database opened by DatabaseSet, so instances carry
 * no state and CreateHelper simply returns a new one. A receipt lives in records keyed by No, with
 * its lines in record_details under the same No; saving rewrites both, and State 1 marks a receipt
 * void. Query methods that take a callback call it synchronously with the result before returning
 * it, and a null callback is allowed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Entity
{
    /// <summary>
    /// 主数据库（收据、明细、名目、用户、登录记录）的数据访问
    /// </summary>
    public class EntityHelper
    {
        /// <summary>
        /// Every statement is guarded by IF NOT EXISTS or NOT EXISTS, so running the script on an
        /// existing database changes nothing; the users insert adds one default account only while
        /// that table is empty.
        /// </summary>
        private const string SCHEMA = @"
CREATE TABLE IF NOT EXISTS records (No TEXT PRIMARY KEY, Time DATETIME, ReceiptTime DATETIME, Customer TEXT, Company TEXT,
  Detail TEXT, Amount REAL, AmountChinese TEXT, People1 TEXT, People2 TEXT, People3 TEXT, Tips TEXT, Project TEXT,
  Signature TEXT, State INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS record_details (Id INTEGER PRIMARY KEY AUTOINCREMENT, No TEXT, Name TEXT, Unit TEXT, Count INTEGER,
  Price REAL, Amount REAL, Remark TEXT, Customer TEXT, IsPrint INTEGER, Currency TEXT, IsVAT INTEGER, Delivery REAL);
CREATE TABLE IF NOT EXISTS nouns (Id INTEGER PRIMARY KEY AUTOINCREMENT, NounType INTEGER, Name TEXT, UNIQUE (NounType, Name));
CREATE TABLE IF NOT EXISTS users (Name TEXT PRIMARY KEY, Password TEXT);
CREATE TABLE IF NOT EXISTS logins (Id INTEGER PRIMARY KEY AUTOINCREMENT, UserName TEXT, LoginTime DATETIME, ExitType INTEGER NOT NULL DEFAULT 0);
INSERT INTO users (Name, Password) SELECT 'admin', 'admin' WHERE NOT EXISTS (SELECT 1 FROM users);";

        public static SqliteDb Database { get; private set; }

        /// <summary>
        /// 打开（首次创建）主数据库
        /// </summary>
        public static void DatabaseSet(string path, string password)
        {
            // Must be called before any other member, as they all use Database.
            Database = SqliteDb.Open(path, password, SCHEMA);
        }

        public static EntityHelper CreateHelper()
        {
            return new EntityHelper();
        }

        public void DoDbOperate(Action<EntityHelper> operate)
        {
            // Runs the action at once with this helper; nothing is queued.
            operate(this);
        }

        #region 收据

        public QueryResult<MyPrintRecord> FindRecord(string no)
        {
            DataTable table = Database.Query("SELECT * FROM records WHERE No = @p0", no);
            // Return is null when no receipt has that number.
            return new QueryResult<MyPrintRecord> { Return = table.Rows.Count == 0 ? null : ToRecord(table.Rows[0]) };
        }

        /// <summary>
        /// 最近录入的一张收据
        /// </summary>
        public QueryResult<MyPrintRecord> FindRecordFirstTime(Action<QueryResult<MyPrintRecord>> callback)
        {
            // Picks the receipt with the latest entry Time; an empty table gives a null Return.
            DataTable table = Database.Query("SELECT * FROM records ORDER BY Time DESC LIMIT 1");
            QueryResult<MyPrintRecord> result = new QueryResult<MyPrintRecord> { Return = table.Rows.Count == 0 ? null : ToRecord(table.Rows[0]) };
            callback?.Invoke(result);
            return result;
        }

        private MyPrintRecord ToRecord(DataRow row)
        {
            // NULL times become DateTime.MinValue and a NULL amount becomes null, while text
            // columns are read with as string, so NULL text comes back as null.
            MyPrintRecord record = new MyPrintRecord
            {
                No = row["No"].ToString(),
                Time = row["Time"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(row["Time"]),
                ReceiptTime = row["ReceiptTime"] is DBNull ? DateTime.MinValue : Convert.ToDateTime(row["ReceiptTime"]),
                Customer = row["Customer"] as string,
                Company = row["Company"] as string,
                Detail = row["Detail"] as string,
                Amount = row["Amount"] is DBNull ? (float?)null : Convert.ToSingle(row["Amount"]),
                AmountChinese = row["AmountChinese"] as string,
                People1 = row["People1"] as string,
                People2 = row["People2"] as string,
                People3 = row["People3"] as string,
                Tips = row["Tips"] as string,
                Project = row["Project"] as string,
                Signature = row["Signature"] as string,
                State = Convert.ToInt32(row["State"])
            };
            // One extra query per receipt loads its lines; ordering by Id returns them in the
            // order SaveRecord inserted them.
            foreach (DataRow d in Database.Query("SELECT * FROM record_details WHERE No = @p0 ORDER BY Id", record.No).Rows)
            {
                // IsPrint and IsVAT are stored as integers and only 1 counts as true, matching the
                // 1/0 that SaveRecord writes.
                record.Details.Add(new MyPrintRecordDetail
                {
                    No = record.No,
                    Name = d["Name"] as string,
                    Unit = d["Unit"] as string,
                    Count = d["Count"] is DBNull ? (int?)null : Convert.ToInt32(d["Count"]),
                    Price = d["Price"] is DBNull ? (float?)null : Convert.ToSingle(d["Price"]),
                    Amount = d["Amount"] is DBNull ? (float?)null : Convert.ToSingle(d["Amount"]),
                    Remark = d["Remark"] as string,
                    Customer = d["Customer"] as string,
                    IsPrint = Convert.ToInt32(d["IsPrint"]) == 1,
                    Currency = d["Currency"] as string,
                    IsVAT = Convert.ToInt32(d["IsVAT"]) == 1,
                    Delivery = Convert.ToDouble(d["Delivery"])
                });
            }
            return record;
        }

        /// <summary>
        /// 保存收据及明细；同一编号再次保存时替换原有内容
        /// </summary>
        public bool SaveRecord(MyPrintRecord record)
        {
            // No is the primary key, so an existing receipt row is replaced as a whole by these
            // values.
            Database.ExecuteNonQuery(@"INSERT OR REPLACE INTO records (No, Time, ReceiptTime, Customer, Company, Detail, Amount, AmountChinese,
  People1, People2, People3, Tips, Project, Signature, State) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)",
                record.No, record.Time, record.ReceiptTime, record.Customer, record.Company, record.Detail, record.Amount, record.AmountChinese,
                record.People1, record.People2, record.People3, record.Tips, record.Project, record.Signature, record.State);
            // Old lines are deleted and the current list is reinserted, so lines removed from
            // Details disappear and Id order follows list order. Each line is stored under
            // record.No, whatever its own No holds.
            Database.ExecuteNonQuery("DELETE FROM record_details WHERE No = @p0", record.No);
            foreach (MyPrintRecordDetail d in record.Details)
            {
                Database.ExecuteNonQuery(@"INSERT INTO record_details (No, Name, Unit, Count, Price, Amount, Remark, Customer, IsPrint, Currency, IsVAT, Delivery)
  VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                    record.No, d.Name, d.Unit, d.Count, d.Price, d.Amount, d.Remark, d.Customer, d.IsPrint ? 1 : 0, d.Currency, d.IsVAT ? 1 : 0, d.Delivery);
            }
            // Returns true once all statements have run; no path here yields false.
            return true;
        }

        public bool DeleteRecord(string no)
        {
            // Lines are deleted first, and they are removed even when no receipt row matches; the
            // result reflects only the records delete.
            Database.ExecuteNonQuery("DELETE FROM record_details WHERE No = @p0", no);
            return Database.ExecuteNonQuery("DELETE FROM records WHERE No = @p0", no) > 0;
        }

        /// <summary>
        /// 清空全部收据
        /// </summary>
        public void ClearRecords()
        {
            // Both tables are emptied in one call, lines before receipts.
            Database.ExecuteNonQuery("DELETE FROM record_details; DELETE FROM records;");
        }

        /// <summary>
        /// 以 prefix 开头的收据编号
        /// </summary>
        public List<string> FindRecordNos(string prefix)
        {
            // substr compares a plain prefix, so % and _ have no wildcard meaning and the match is
            // case-sensitive: "A1" matches "A1003" but not "a1003", and an empty prefix matches
            // every receipt.
            return Database.Query("SELECT No FROM records WHERE substr(No, 1, length(@p0)) = @p0", prefix)
                .Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }

        /// <summary>
        /// 收据列表：ReturnArray[0] 列表（作废收据的金额为空），ReturnArray[1] 作废笔数
        /// </summary>
        public QueryResult<DataTable> FindRecordView(MyPrintRecordFilter filter, Action<QueryResult<DataTable>> callback)
        {
            // Columns are declared with fixed types and row values are copied by position, so this
            // order must stay the same as the SELECT list below.
            DataTable table = new DataTable();
            table.Columns.Add("No", typeof(string));
            table.Columns.Add("ReceiptTime", typeof(DateTime));
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Amount", typeof(float));
            table.Columns.Add("People1", typeof(string));
            table.Columns.Add("People2", typeof(string));
            table.Columns.Add("People3", typeof(string));
            table.Columns.Add("Time", typeof(DateTime));
            table.Columns.Add("Signature", typeof(string));
            table.Columns.Add("StateText", typeof(string));
            // The ORDER BY text comes only from these two fixed choices; IsAscending false gives
            // newest first.
            string order = (filter.IsTimeReceipt ? "ReceiptTime" : "Time") + (filter.IsAscending ? " ASC" : " DESC");
            // Void receipts (State 1) keep their row but show a NULL amount and the StateText
            // marker, so their amount stays blank in the list.
            foreach (DataRow row in Database.Query(@"SELECT No, ReceiptTime, Customer, CASE WHEN State = 1 THEN NULL ELSE Amount END AS Amount,
  People1, People2, People3, Time, Signature, CASE WHEN State = 1 THEN '作废' ELSE '' END AS StateText FROM records ORDER BY " + order).Rows)
                table.Rows.Add(row.ItemArray);
            // The void count is a separate query over all receipts and supplies the ReturnArray[1]
            // value.
            long voidCount = Convert.ToInt64(Database.ExecuteScalar("SELECT COUNT(*) FROM records WHERE State = 1"));
            // ReturnArray[0] is the same table object as Return.
            QueryResult<DataTable> result = new QueryResult<DataTable> { Return = table, ReturnArray = new object[] { table, voidCount } };
            callback?.Invoke(result);
            return result;
        }

        #endregion

        #region 名目

        public bool SaveNoun(MyNoun noun)
        {
            // The name is trimmed and (NounType, Name) is unique, so a duplicate is ignored and
            // the call returns false.
            return Database.ExecuteNonQuery("INSERT OR IGNORE INTO nouns (NounType, Name) VALUES (@p0, @p1)", (int)noun.NounType, noun.Name.Trim()) > 0;
        }

        public bool DeleteNoun(MyNoun noun)
        {
            // Name is used untrimmed here, so it must equal the trimmed text SaveNoun stored.
            return Database.ExecuteNonQuery("DELETE FROM nouns WHERE NounType = @p0 AND Name = @p1", (int)noun.NounType, noun.Name) > 0;
        }

        public QueryResult<List<MyNoun>> FindNounList(MyNounFilter filter, Action<QueryResult<List<MyNoun>>> callback)
        {
            // All rows are read and then filtered in memory, in insertion order; a null NounTypes
            // keeps every type, while an empty list keeps none.
            List<MyNoun> list = Database.Query("SELECT NounType, Name FROM nouns ORDER BY Id").Rows.Cast<DataRow>()
                .Select(r => new MyNoun { NounType = (NounType)Convert.ToInt32(r["NounType"]), Name = r["Name"].ToString() })
                .Where(n => filter.NounTypes == null || filter.NounTypes.Contains(n.NounType))
                .ToList();
            QueryResult<List<MyNoun>> result = new QueryResult<List<MyNoun>> { Return = list };
            callback?.Invoke(result);
            return result;
        }

        #endregion

        #region 用户与登录

        public MyUser FindUser(string name)
        {
            DataTable table = Database.Query("SELECT Name, Password FROM users WHERE Name = @p0", name);
            // A NULL password is returned as an empty string.
            return table.Rows.Count == 0 ? null : new MyUser { Name = table.Rows[0]["Name"].ToString(), Password = table.Rows[0]["Password"] as string ?? "" };
        }

        public List<MyUser> FindUsers()
        {
            return Database.Query("SELECT Name, Password FROM users ORDER BY Name").Rows.Cast<DataRow>()
                .Select(r => new MyUser { Name = r["Name"].ToString(), Password = r["Password"] as string ?? "" }).ToList();
        }

        public bool SaveUser(MyUser user)
        {
            // Name is the primary key, so saving an existing name replaces its password.
            return Database.ExecuteNonQuery("INSERT OR REPLACE INTO users (Name, Password) VALUES (@p0, @p1)", user.Name, user.Password) > 0;
        }

        public bool DeleteUser(string name)
        {
            return Database.ExecuteNonQuery("DELETE FROM users WHERE Name = @p0", name) > 0;
        }

        /// <summary>
        /// 记录一次登录
        /// </summary>
        public MyLoginIndex AddLoginIndex(string userName)
        {
            MyLoginIndex index = new MyLoginIndex { UserName = userName, LoginTime = DateTime.Now };
            SaveLoginIndex(index);
            return index;
        }

        public bool SaveLoginIndex(MyLoginIndex index)
        {
            // Id 0 marks a record that has not been stored yet.
            if (index.Id == 0)
            {
                Database.ExecuteNonQuery("INSERT INTO logins (UserName, LoginTime, ExitType) VALUES (@p0, @p1, @p2)", index.UserName, index.LoginTime, index.ExitType);
                // The new row's Id is read back as the largest Id in logins.
                index.Id = Convert.ToInt64(Database.ExecuteScalar("SELECT max(Id) FROM logins"));
                return true;
            }
            // An existing record has only its ExitType updated; user name and login time stay as
            // first saved.
            return Database.ExecuteNonQuery("UPDATE logins SET ExitType = @p0 WHERE Id = @p1", index.ExitType, index.Id) > 0;
        }

        public MyLoginIndex FindLastIndex()
        {
            // The highest Id is the most recently inserted login.
            DataTable table = Database.Query("SELECT * FROM logins ORDER BY Id DESC LIMIT 1");
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new MyLoginIndex
            {
                Id = Convert.ToInt64(row["Id"]),
                UserName = row["UserName"] as string,
                LoginTime = Convert.ToDateTime(row["LoginTime"]),
                ExitType = Convert.ToInt32(row["ExitType"])
            };
        }

        public MyLoginIndex FindLastIndexOrCreate()
        {
            // With no logins stored, a row with an empty user name is inserted and returned.
            return FindLastIndex() ?? AddLoginIndex("");
        }

        #endregion
    }
}
