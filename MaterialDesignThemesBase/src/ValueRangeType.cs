/*
 * Describes a numeric interval that can test a value and print itself. Contains accepts the
 * special value first, then checks each bound that is not NaN, honouring whether that end is
 * included. ToDecimalString renders the same bounds as text. A NaN bound leaves that side open, so
 * a default instance accepts every value.
 */
using System;
using System.Globalization;

namespace MaterialDesignThemesBase
{
    /// <summary>
    /// 数值输入范围:下限、上限(NaN 表示该侧不限)、单位、两端是否包含,以及范围外仍允许的特殊值(NaN 表示没有)
    /// </summary>
    public class ValueRangeType
    {
        /// <summary>
        /// 下限
        /// </summary>
        public double LowerValue { get; set; } = double.NaN;

        /// <summary>
        /// 上限
        /// </summary>
        public double UpperValue { get; set; } = double.NaN;

        /// <summary>
        /// 单位(原样接在范围文本后面)
        /// </summary>
        private readonly string _Unit = string.Empty;

        /// <summary>
        /// 是否包含下限、上限
        /// </summary>
        private readonly bool _IsIncludeLower = true;
        private readonly bool _IsIncludeUpper = true;

        /// <summary>
        /// 范围之外仍允许输入的值(NaN 表示没有)
        /// </summary>
        public double SpecialValue { get; set; } = double.NaN;

        public ValueRangeType()
        {
        }

        /// <param name="integer">是否包含下限</param>
        /// <param name="decimals">是否包含上限</param>
        /// <param name="ratio">范围之外仍允许的特殊值</param>
        public ValueRangeType(double lower, double upper, string unit = "", bool integer = true, bool decimals = true, double ratio = double.NaN)
        {
            LowerValue = lower;
            UpperValue = upper;
            _Unit = unit ?? string.Empty;
            // The parameter named integer sets whether the lower end is included, decimals sets
            // the upper end, and ratio becomes the special value.
            _IsIncludeLower = integer;
            _IsIncludeUpper = decimals;
            SpecialValue = ratio;
        }

        /// <summary>
        /// 值是否在范围内(或等于特殊值)
        /// </summary>
        public bool Contains(decimal value)
        {
            // The special value is accepted before the bounds are checked, so with range 0 to 10
            // and special value -1, an input of -1 is accepted.
            if (!double.IsNaN(SpecialValue) && value == (decimal)SpecialValue) return true;
            if (!double.IsNaN(LowerValue))
            {
                decimal lower = (decimal)LowerValue;
                // Bounds are converted to decimal so they compare exactly with the input; with
                // lower 0 excluded, 0 is rejected and 0.001 passes.
                if (value < lower || (value == lower && !_IsIncludeLower)) return false;
            }
            if (!double.IsNaN(UpperValue))
            {
                decimal upper = (decimal)UpperValue;
                if (value > upper || (value == upper && !_IsIncludeUpper)) return false;
            }
            return true;
        }

        /// <summary>
        /// 范围文本,如 "(0≤X≤1000) kPa";数值最多保留 decimals 位小数
        /// </summary>
        public string ToDecimalString(int decimals)
        {
            // With decimals 2 the format is "0.##", so 1000 prints as "1000" and 0.5 as "0.5";
            // decimals of 0 or less prints whole numbers.
            string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
            string text = "(";
            if (!double.IsNaN(LowerValue))
                text += LowerValue.ToString(format, CultureInfo.InvariantCulture) + (_IsIncludeLower ? "≤" : "<");
            text += "X";
            if (!double.IsNaN(UpperValue))
                text += (_IsIncludeUpper ? "≤" : "<") + UpperValue.ToString(format, CultureInfo.InvariantCulture);
            // The unit is appended as it stands, so a range of 0 to 1000, both ends included, with
            // unit "kPa" gives "(0≤X≤1000)kPa".
            return text + ")" + _Unit;
        }
    }
}
