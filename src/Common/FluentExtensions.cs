using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// 链式辅助方法：空对象（null、false 等默认值）不执行后续操作
    /// </summary>
    public static class FluentExtensions
    {
        private static bool IsEmpty<T>(T obj)
        {
            return EqualityComparer<T>.Default.Equals(obj, default(T));
        }

        public static void Do<T>(this T obj, Action<T> action)
        {
            if (!IsEmpty(obj))
                action(obj);
        }

        public static TResult Do<T, TResult>(this T obj, Func<T, TResult> func)
        {
            return IsEmpty(obj) ? default(TResult) : func(obj);
        }

        /// <summary>
        /// 满足条件时返回对象本身，否则返回默认值（后续 Do 不再执行）
        /// </summary>
        public static T Filter<T>(this T obj, Func<T, bool> predicate)
        {
            return !IsEmpty(obj) && predicate(obj) ? obj : default(T);
        }

        public static void DoItem<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null)
                return;
            foreach (T item in items.ToList())
                action(item);
        }

        /// <summary>
        /// 逐项执行，返回 false 时停止
        /// </summary>
        public static void DoItem<T>(this IEnumerable<T> items, Func<T, bool> func)
        {
            if (items == null)
                return;
            foreach (T item in items.ToList())
                if (!func(item))
                    break;
        }

        public static void DoItem(this DataGridViewSelectedRowCollection rows, Func<DataGridViewRow, bool> func)
        {
            rows.Cast<DataGridViewRow>().DoItem(func);
        }

        public static string GetMyText(this string text)
        {
            return text == null ? "" : text.Trim();
        }

        public static int? GetMyNullableInt(this string text)
        {
            int value;
            return int.TryParse(text.GetMyText(), out value) ? value : (int?)null;
        }

        public static float? GetMyNullableFloat(this string text)
        {
            float value;
            return float.TryParse(text.GetMyText(), out value) ? value : (float?)null;
        }

        public static bool IsDouble(this string text)
        {
            double value;
            return double.TryParse(text.GetMyText(), out value);
        }

        /// <summary>
        /// 是否为 null 或空字符串
        /// </summary>
        public static bool IsDoNOE(this string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }
}
