/*
 * Plain data types read and written by EntityHelper, plus shortcuts on MyLoginIndex and
 * MyPrintRecord that create a helper and call its save or delete method. QueryResult is the
 * wrapper that its queries return. Property names follow the database columns they map to.
 */
using System;
using System.Collections.Generic;

namespace Entity
{
    public enum NounType
    {
        /// <summary>
        /// Stored as the integer value in nouns.NounType, so reordering or inserting members would
        /// assign saved names to other types.
        /// </summary>
        客户, 产品, 单位, Tips, 项目, 工作, 检查, 总结, 备注
    }

    public enum NounUsageType
    {
        名目设置
    }

    /// <summary>
    /// 常用名目（客户、产品、单位、人员……）
    /// </summary>
    public class MyNoun
    {
        public NounType NounType { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            // ComboBox items display ToString, so lists of nouns show only the name.
            return Name;
        }
    }

    public class MyNounFilter
    {
        /// <summary>
        /// 为空时查询全部类型
        /// </summary>
        public List<NounType> NounTypes { get; set; }
    }

    public class MyUser
    {
        public string Name { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// 登录记录；ExitType = 1 表示要求其它运行中的程序退出
    /// </summary>
    public class MyLoginIndex
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public DateTime LoginTime { get; set; }
        /// <summary>
        /// Stored in logins.ExitType; saving an existing record changes only this field.
        /// </summary>
        public int ExitType { get; set; }

        /// <summary>
        /// A new record (Id 0) is inserted and receives its Id; otherwise only ExitType is written.
        /// </summary>
        public bool Save()
        {
            return EntityHelper.CreateHelper().SaveLoginIndex(this);
        }
    }

    public class MyPrintRecordDetail
    {
        /// <summary>
        /// Not used when saving; SaveRecord stores each line under its receipt's No.
        /// </summary>
        public string No { get; set; }
        public string Name { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Read back as null from a NULL column, which keeps it apart from zero.
        /// </summary>
        public int? Count { get; set; }
        public float? Price { get; set; }
        public float? Amount { get; set; }
        public string Remark { get; set; }
        public string Customer { get; set; }
        public bool IsPrint { get; set; }
        public string Currency { get; set; }
        public bool IsVAT { get; set; }
        public double Delivery { get; set; }
    }

    public class MyPrintRecord
    {
        public string No { get; set; }
        public DateTime Time { get; set; }
        public DateTime ReceiptTime { get; set; }
        public string Customer { get; set; }
        public string Company { get; set; }
        public string Detail { get; set; }
        public float? Amount { get; set; }
        public string AmountChinese { get; set; }
        public string People1 { get; set; }
        public string People2 { get; set; }
        public string People3 { get; set; }
        public string Tips { get; set; }
        public string Project { get; set; }
        public string Signature { get; set; }
        /// <summary>
        /// 1 = 作废
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// Starts as an empty list, so loading can add lines directly.
        /// </summary>
        public List<MyPrintRecordDetail> Details { get; set; } = new List<MyPrintRecordDetail>();

        public bool Save()
        {
            return EntityHelper.CreateHelper().SaveRecord(this);
        }

        public bool Delete()
        {
            // Deletes by No and removes the lines as well; returns false when no receipt row had
            // that number.
            return EntityHelper.CreateHelper().DeleteRecord(No);
        }
    }

    public class MyPrintRecordFilter
    {
        /// <summary>
        /// false sorts newest first (DESC).
        /// </summary>
        public bool IsAscending { get; set; }
        /// <summary>
        /// true 按收据时间排序，false 按录入时间排序
        /// </summary>
        public bool IsTimeReceipt { get; set; }
    }

    /// <summary>
    /// 查询结果
    /// </summary>
    public class QueryResult<T>
    {
        public T Return { get; set; }
        public object[] ReturnArray { get; set; }
        /// <summary>
        /// Record is another name for Return.
        /// </summary>
        public T Record { get { return Return; } }

        /// <summary>
        /// 有结果时执行
        /// </summary>
        public void Do(Action<T> action)
        {
            // For a non-nullable value type T, this check always passes.
            if (Return != null)
                action(Return);
        }
    }
}
