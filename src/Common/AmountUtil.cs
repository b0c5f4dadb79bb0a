using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// 金额辅助方法
    /// </summary>
    public static class AmountUtil
    {
        /// <summary>
        /// 金额各位数字，从最高位到分位，如 123.45 得到 1 2 3 4 5，0.5 得到 0 5 0（不含符号）
        /// </summary>
        public static char[] GetAmountCharsFromBigToSmall(double n)
        {
            double value = Math.Round(Math.Abs(n), 2, MidpointRounding.AwayFromZero);
            return value.ToString("0.00", CultureInfo.InvariantCulture).Replace(".", "").ToCharArray();
        }

        /// <summary>
        /// 可空金额的数值，为空时为 0
        /// </summary>
        public static decimal GetNumberValue(float? value)
        {
            return value.HasValue ? (decimal)value.Value : 0m;
        }
    }
}
