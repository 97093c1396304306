using System;

namespace Configuration;

/// <summary>
/// Rounding of measured values by decimal places. Negative digits scale the value down, round to
/// one place and scale back. Overloads built on decimal.Round round halves to even. The 45
/// overloads round by the "F" format string.
/// </summary>
public class DecimalDigitsRound
{
    public static decimal RoundDecimal(decimal gValue, int gDigits)
    {
        var result = gValue;
        try
        {
            if (gDigits < 0)
            {
                // e.g. 1234 with -2: 12.34, rounded to one place 12.3, times 100 gives 1230.
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                gValue = decimal.Round(gValue, 1);
                result = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
            }
            else
            {
                // Half to even, e.g. 2.5 with 0 digits gives 2 and 3.5 gives 4.
                result = decimal.Round(gValue, gDigits);
            }
        }
        catch
        {
            // Any failure, e.g. more than 28 digits for decimal.Round, returns the value
            // unchanged.
            result = gValue;
        }

        return result;
    }

    public static decimal RoundDecimal(double gValue, int gDigits)
    {
        decimal result;
        try
        {
            // Convert.ToDecimal throws for NaN, infinity and values beyond decimal range. The
            // catch converts again, so such input still throws to the caller.
            result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
        }
        catch
        {
            result = Convert.ToDecimal(gValue);
        }

        return result;
    }

    public static decimal RoundDecimal(string gValue, int gDigits)
    {
        var result = 0m;
        // Null throws at Trim. Blank text gives 0. Text is parsed with the current culture, and
        // unparsable text throws again from the catch.
        if (gValue.Trim() == "")
        {
            return result;
        }

        try
        {
            result = RoundDecimal(Convert.ToDecimal(gValue), gDigits);
        }
        catch
        {
            result = Convert.ToDecimal(gValue);
        }

        return result;
    }

    public static decimal RoundDecimal(string gValue, string gDigits)
    {
        var result = 0m;
        if (gValue.Trim() == "")
        {
            return result;
        }

        if (gDigits.Trim() == "")
        {
            // Blank digits mean 0.
            gDigits = "0";
        }

        try
        {
            result = RoundDecimal(Convert.ToDecimal(gValue), Convert.ToInt32(gDigits));
        }
        catch
        {
            result = Convert.ToDecimal(gValue);
        }

        return result;
    }

    public static double RoundDouble(double gValue, int gDigits)
    {
        // NaN is returned as is. Infinities fail the decimal conversion and come back unchanged
        // from the catch.
        if (double.IsNaN(gValue))
        {
            return gValue;
        }

        var result = gValue;
        try
        {
            // Goes through decimal, e.g. 0.125 with 2 digits gives 0.12.
            result = Convert.ToDouble(RoundDecimal(Convert.ToDecimal(gValue), gDigits));
        }
        catch
        {
            result = gValue;
        }

        return result;
    }

    public static double RoundDouble(string gValue, int gDigits)
    {
        var result = 0.0;
        try
        {
            if (gValue.Trim() == "")
            {
                return result;
            }

            result = DataConverter.ToDouble(gValue);
            result = RoundDouble(result, gDigits);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    public static double RoundDouble(string gValue, string gDigits)
    {
        var result = 0.0;
        try
        {
            if (gValue.Trim() == "")
            {
                return result;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            // Non-numeric digits text lands in the catch, which returns the parsed value
            // unrounded.
            var num = int.Parse(gDigits);
            result = DataConverter.ToDouble(gValue);
            result = RoundDouble(result, num);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    /// <summary>
    /// Text always has exactly gDigits decimals, e.g. 1.2 with 3 gives "1.200". Negative digits
    /// give none, e.g. 1234 with -2 gives "1230". Failures give "".
    /// </summary>
    public static string Round(decimal gValue, int gDigits)
    {
        var empty = "";
        try
        {
            if (gDigits < 0)
            {
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                gValue = decimal.Round(gValue, 1);
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                empty = gValue.ToString("F0");
            }
            else
            {
                gValue = decimal.Round(gValue, gDigits);
                empty = gValue.ToString("F" + gDigits);
            }
        }
        catch
        {
            empty = "";
        }

        return empty;
    }

    public static string Round(double gValue, int gDigits)
    {
        var empty = "";
        // NaN gives "". Infinities give fixed texts instead of reaching the decimal conversion,
        // and values beyond decimal range give "".
        if (double.IsNaN(gValue))
        {
            return empty;
        }

        try
        {
            if (double.IsInfinity(gValue))
            {
                if (double.IsNegativeInfinity(gValue))
                {
                    return "-OL";
                }

                return "+OL";
            }

            empty = Round(Convert.ToDecimal(gValue), gDigits);
        }
        catch
        {
            empty = "";
        }

        return empty;
    }

    public static string RoundWithSymbol(double gValue, int gDigits)
    {
        var text = "";
        if (double.IsNaN(gValue))
        {
            return text;
        }

        try
        {
            text = Round(Convert.ToDecimal(gValue), gDigits);
            // A plus sign is added only for positive values whose rounded text is not zero, e.g.
            // 0.004 with 2 digits stays "0.00" while 0.006 gives "+0.01".
            if (text != 0.ToString("F" + gDigits) && gValue > 0)
            {
                text = "+" + text;
            }
        }
        catch
        {
            text = "";
        }

        return text;
    }

    public static string Round(string gValue, int gDigits)
    {
        var empty = "";
        if (gValue.Trim() == "")
        {
            return empty;
        }

        try
        {
            var num = DataConverter.ToDouble(gValue);
            empty = Round(num, gDigits);
        }
        catch
        {
            // Unparsable text is returned unchanged.
            empty = gValue;
        }

        return empty;
    }

    public static string Round(string gValue, string gDigits)
    {
        var empty = "";
        if (gValue.Trim() == "")
        {
            return empty;
        }

        if (gDigits.Trim() == "")
        {
            gDigits = "0";
        }

        try
        {
            // Bad digits or bad value text returns the input unchanged.
            var num = int.Parse(gDigits);
            var num2 = DataConverter.ToDouble(gValue);
            empty = Round(num2, num);
        }
        catch
        {
            empty = gValue;
        }

        return empty;
    }

    /// <summary>
    /// Rounds by "F" formatting and parses the text back. Both steps use the current culture, so
    /// the round trip matches. Negative digits follow the scheme of RoundDecimal, e.g. 1234 with -2
    /// gives 1230.
    /// </summary>
    public static double RoundDouble45(double gValue, int gDigits)
    {
        var result = gValue;
        try
        {
            var empty = "";
            if (gDigits < 0)
            {
                gValue *= Math.Pow(10, gDigits);
                empty = gValue.ToString("F1");
                gValue = DataConverter.ToDouble(empty);
                result = gValue * Math.Pow(10, gDigits * -1);
            }
            else
            {
                empty = gValue.ToString("F" + gDigits);
                result = DataConverter.ToDouble(empty);
            }
        }
        catch
        {
            result = gValue;
        }

        return result;
    }

    public static double RoundDouble45(string gValue, int gDigits)
    {
        var result = 0.0;
        try
        {
            if (gValue.Trim() == "")
            {
                return result;
            }

            result = DataConverter.ToDouble(gValue);
            result = RoundDouble45(result, gDigits);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    public static double RoundDouble45(string gValue, string gDigits)
    {
        var result = 0.0;
        try
        {
            if (gValue.Trim() == "")
            {
                return result;
            }

            if (gDigits.Trim() == "")
            {
                gDigits = "0";
            }

            var num = int.Parse(gDigits);
            result = DataConverter.ToDouble(gValue);
            result = RoundDouble45(result, num);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    /// <summary>
    /// Unlike Round(double), infinities are formatted by ToString rather than mapped to fixed
    /// texts.
    /// </summary>
    public static string Round45(double gValue, int gDigits)
    {
        var empty = "";
        if (double.IsNaN(gValue))
        {
            return empty;
        }

        try
        {
            if (gDigits < 0)
            {
                gValue *= Math.Pow(10, gDigits);
                gValue = DataConverter.ToDouble(gValue.ToString("F1"));
                gValue *= Math.Pow(10, gDigits * -1);
                empty = gValue.ToString("F0");
            }
            else
            {
                empty = gValue.ToString("F" + gDigits);
            }
        }
        catch
        {
            empty = "";
        }

        return empty;
    }

    public static string RoundDeviation45(double gValue, int gDigits)
    {
        var text = "";
        if (double.IsNaN(gValue))
        {
            return text;
        }

        try
        {
            if (gDigits < 0)
            {
                gValue *= Math.Pow(10, gDigits);
                gValue = DataConverter.ToDouble(gValue.ToString("F1"));
                gValue *= Math.Pow(10, gDigits * -1);
                text = gValue.ToString("F0");
            }
            else
            {
                text = gValue.ToString("F" + gDigits);
            }

            // Adds the sign only when the text differs from zero at gDigits places and the value
            // is positive.
            if (text != 0.ToString("F" + gDigits) && gValue > 0)
            {
                text = "+" + text;
            }
        }
        catch
        {
            text = "";
        }

        return text;
    }

    public static string Round45(string gValue, int gDigits)
    {
        var empty = "";
        if (gValue.Trim() == "")
        {
            return empty;
        }

        try
        {
            var num = DataConverter.ToDouble(gValue);
            empty = Round45(num, gDigits);
        }
        catch
        {
            empty = gValue;
        }

        return empty;
    }

    public static string Round45(string gValue, string gDigits)
    {
        var empty = "";
        if (gValue.Trim() == "")
        {
            return empty;
        }

        if (gDigits.Trim() == "")
        {
            gDigits = "0";
        }

        try
        {
            var num = int.Parse(gDigits);
            var num2 = DataConverter.ToDouble(gValue);
            empty = Round45(num2, num);
        }
        catch
        {
            empty = gValue;
        }

        return empty;
    }

    /// <summary>
    /// Smallest place count from 0 to 14 whose "F" text parses back to exactly data, else 15. e.g.
    /// 3 gives 0 and 2.5 gives 1.
    /// </summary>
    public static int GetDataDigits(double data)
    {
        var num = 15;
        var result = 0;
        for (var num2 = 0; num2 < num; num2++)
        {
            if (double.Parse(data.ToString($"F{num2}")) == data)
            {
                result = num2;
                break;
            }

            if (num2 == num - 1)
            {
                result = num;
            }
        }

        return result;
    }

    /// <summary>
    /// Rounds gSourceData to the nearest multiple of the step gFormatData * gMPL. e.g. 1.234 with
    /// step 0.05: 24.68 steps, rounded to 25, gives "1.25". NaN source gives "" and NaN step gives
    /// the unrounded text.
    /// </summary>
    public static string RoundDataByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        var result = "";
        try
        {
            if (double.IsNaN(gSourceData))
            {
                result = "";
                return result;
            }

            if (double.IsNaN(gFormatData))
            {
                result = gSourceData.ToString();
                return result;
            }

            // Infinity overflows the decimal cast and ends in the catch as "". A zero step divides
            // by zero there too.
            var num = (decimal)gSourceData;
            var d = (decimal)gFormatData;
            var d2 = Convert.ToDecimal(gMPL);
            // A zero or negative multiplier gives "".
            if (d2 <= 0m)
            {
                result = "";
                return result;
            }

            var num2 = 1;
            if (num < 0m)
            {
                num2 = -1;
            }

            d *= d2;
            var flag = false;
            var d3 = 1m;
            // An integer step is divided by 10 to the power of its digit count and scaled back
            // before formatting. e.g. source 1234 with step 5: d3 is 10, giving 123.4 with step
            // 0.5, then 247 steps, 123.5, and "1235".
            if (d > 0m && decimal.Truncate(d) == d)
            {
                flag = true;
                var text = decimal.Truncate(d).ToString("F0");
                d3 = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(text.Length)));
                num /= d3;
                d /= d3;
            }

            var num3 = 0;
            var d4 = d;
            // Counts the step's decimal places, which set the output decimals, e.g. 0.05 gives 2.
            while (decimal.Truncate(d4) - d4 < 0m)
            {
                d4 *= 10m;
                num3++;
            }

            num /= d;
            // Math.Round on decimal rounds halves to even, e.g. 1.225 with step 0.05 is 24.5
            // steps, becomes 24 and gives "1.20".
            num = decimal.Truncate(Math.Round(num, 0)) * d;
            if (!flag)
            {
                result = num.ToString("F" + num3);
            }
            else
            {
                num *= d3;
                result = num.ToString("F0");
            }

            num2++;
        }
        catch
        {
            result = "";
        }

        return result;
    }

    /// <summary>
    /// Same rounding as RoundDataByResolution, with a plus sign for positive sources.
    /// </summary>
    public static string RoundDeviationByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        var empty = "";
        try
        {
            if (double.IsNaN(gSourceData))
            {
                empty = "";
                return empty;
            }

            if (double.IsNaN(gFormatData))
            {
                empty = gSourceData.ToString();
                return empty;
            }

            var num = (decimal)gSourceData;
            var d = (decimal)gFormatData;
            var d2 = Convert.ToDecimal(gMPL);
            if (d2 <= 0m)
            {
                empty = "";
                return empty;
            }

            var num2 = 0;
            if (num > 0m)
            {
                num2 = 1;
            }
            else if (num < 0m)
            {
                num2 = -1;
            }

            d *= d2;
            var flag = false;
            var d3 = 1m;
            if (d > 0m && decimal.Truncate(d) == d)
            {
                flag = true;
                var text = decimal.Truncate(d).ToString("F0");
                d3 = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(text.Length)));
                num /= d3;
                d /= d3;
            }

            var num3 = 0;
            var d4 = d;
            while (decimal.Truncate(d4) - d4 < 0m)
            {
                d4 *= 10m;
                num3++;
            }

            num /= d;
            num = decimal.Truncate(Math.Round(num, 0)) * d;
            if (!flag)
            {
                empty = num.ToString("F" + num3);
            }
            else
            {
                num *= d3;
                empty = num.ToString("F0");
            }

            // The plus sign is skipped when the text equals zero at the step's decimal places.
            if (empty != 0.ToString("F" + num3) && num2 == 1)
            {
                empty = "+" + empty;
            }
        }
        catch
        {
            empty = "";
        }

        return empty;
    }

    /// <summary>
    /// Same rounding as RoundDataByResolution, returned as double and rounded again to the step's
    /// decimal places. NaN input, a non-positive multiplier or any failure returns the source
    /// unchanged.
    /// </summary>
    public static double RoundDoubleDataByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        var result = double.NaN;
        try
        {
            if (double.IsNaN(gSourceData))
            {
                result = gSourceData;
                return result;
            }

            if (double.IsNaN(gFormatData))
            {
                result = gSourceData;
                return result;
            }

            var num = (decimal)gSourceData;
            var d = (decimal)gFormatData;
            var d2 = Convert.ToDecimal(gMPL);
            if (d2 <= 0m)
            {
                result = gSourceData;
                return result;
            }

            var num2 = 1;
            if (num < 0m)
            {
                num2 = -1;
            }

            d *= d2;
            var flag = false;
            var d3 = 1m;
            if (d > 0m && decimal.Truncate(d) == d)
            {
                flag = true;
                var text = decimal.Truncate(d).ToString("F0");
                d3 = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(text.Length)));
                num /= d3;
                d /= d3;
            }

            var num3 = 0;
            var d4 = d;
            while (decimal.Truncate(d4) - d4 < 0m)
            {
                d4 *= 10m;
                num3++;
            }

            num /= d;
            num = decimal.Truncate(Math.Round(num, 0)) * d;
            if (!flag)
            {
                result = RoundDouble(Convert.ToDouble(num), num3);
            }
            else
            {
                num *= d3;
                result = RoundDouble(Convert.ToDouble(num), 0);
            }

            num2++;
        }
        catch
        {
            result = gSourceData;
        }

        return result;
    }

    public static string GetBindingValue(double numericValue, int roundDigits)
    {
        return GetBindingValue(numericValue, roundDigits, "", false);
    }

    public static string GetBindingValue(double numericValue, int roundDigits, string unit)
    {
        return GetBindingValue(numericValue, roundDigits, unit, false);
    }

    public static string GetBindingValue(double numericValue, int roundDigits, string unit, bool symbolRound)
    {
        // NaN gives "" with no unit appended.
        var empty = "";
        if (double.IsNaN(numericValue))
        {
            empty = "";
        }
        else if (!symbolRound)
        {
            empty = Round(numericValue, roundDigits) + unit;
        }
        else
        {
            empty = RoundWithSymbol(numericValue, roundDigits) + unit;
        }

        return empty;
    }

    /// <summary>
    /// Pads with zeros only when the value has fewer decimals than roundDigits, e.g. 1.5 with 3
    /// gives "1.500". Otherwise every digit is kept, e.g. 1.23456 with 2 gives "1.23456".
    /// </summary>
    public static string TailComplementZeroToCertainDigits(double numericValue, int roundDigits)
    {
        var empty = "";
        var dataDigits = GetDataDigits(numericValue);
        if (dataDigits < roundDigits || double.IsNaN(numericValue) || double.IsInfinity(numericValue))
        {
            empty = GetBindingValue(numericValue, roundDigits);
        }
        else
        {
            empty = ((decimal)numericValue).ToString();
        }

        return empty;
    }
}
