using System;
using System.Globalization;

namespace Common
{
    public static class AmountUtil
    {
        // 如 123.45 得到 1 2 3 4 5，0.5 得到 0 5 0（不含符号）
        public static char[] GetAmountCharsFromBigToSmall(double n)
        {
            double value = Math.Round(Math.Abs(n), 2, MidpointRounding.AwayFromZero);
            return value.ToString("0.00", CultureInfo.InvariantCulture).Replace(".", "").ToCharArray();
        }

        public static decimal GetNumberValue(float? value)
        {
            return value.HasValue ? (decimal)value.Value : 0m;
        }
    }
}
