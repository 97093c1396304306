/*
 * Rounds numbers to a count of decimal places, or to tens, hundreds and so on for negative counts,
 * and returns decimals, doubles or display text. The main path converts to decimal and calls
 * decimal.Round, which rounds half to even. The 45-named variants instead round doubles through
 * fixed-point string formatting and parse the text back. The ByResolution methods snap a value to
 * the nearest multiple of a step times a multiplier and format it with the step's decimal places.
 * Most overloads catch every exception and fall back to the input, an empty string or a repeated
 * parse, and string inputs are parsed with the current culture.
 */
using System;

namespace Configuration;

public class DecimalDigitsRound
{
    public static decimal RoundDecimal(decimal gValue, int gDigits)
    {
        var result = gValue;
        try
        {
            // With negative digits the value is scaled down, rounded to one decimal and scaled
            // back. For example, 1234 with -2 becomes 12.34, then 12.3, then 1230.
            if (gDigits < 0)
            {
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                gValue = decimal.Round(gValue, 1);
                result = gValue * Convert.ToDecimal(Math.Pow(10, gDigits * -1));
            }
            else
            {
                // Non-negative digits round half to even, e.g. 2.345 with 2 gives 2.34.
                result = decimal.Round(gValue, gDigits);
            }
        }
        catch
        {
            // Any exception falls back to gValue as it stands at that point.
            result = gValue;
        }

        return result;
    }

    public static decimal RoundDecimal(double gValue, int gDigits)
    {
        decimal result;
        try
        {
            // Convert.ToDecimal keeps at most 15 significant digits of the double. It throws for
            // NaN, infinities and magnitudes outside decimal's range, and the catch repeats the
            // same conversion, so such input still throws out of this method.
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
        // A null gValue throws at Trim; whitespace-only text returns 0.
        if (gValue.Trim() == "")
        {
            return result;
        }

        try
        {
            // Convert.ToDecimal(string) parses with the current culture.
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

        // A blank digit count means 0 decimal places.
        if (gDigits.Trim() == "")
        {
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
        // NaN is returned before the decimal conversion. Infinities fail that conversion and are
        // returned unchanged by the catch.
        if (double.IsNaN(gValue))
        {
            return gValue;
        }

        var result = gValue;
        try
        {
            // Rounding goes through decimal. 2.675 with 2 digits converts to exactly 2.675 and
            // becomes 2.68, while 0.125 with 2 becomes 0.12 under round half to even.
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
            // Blank text returns 0 before any parsing.
            if (gValue.Trim() == "")
            {
                return result;
            }

            result = DataConverter.ToDouble(gValue);
            result = RoundDouble(result, gDigits);
        }
        catch
        {
            // The catch parses the text again, so unparseable text still throws out of this
            // method.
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

            // If the digit text is not an integer, the catch returns the parsed value without
            // rounding.
            var digits = int.Parse(gDigits);
            result = DataConverter.ToDouble(gValue);
            result = RoundDouble(result, digits);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    public static string Round(decimal gValue, int gDigits)
    {
        var roundedText = "";
        try
        {
            // Negative digits, e.g. 1234.5 with -2: scaled to 12.345, rounded to 12.3, scaled back
            // to 1230.0 and formatted as "1230".
            if (gDigits < 0)
            {
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits));
                gValue = decimal.Round(gValue, 1);
                gValue *= Convert.ToDecimal(Math.Pow(10, gDigits * -1));
                roundedText = gValue.ToString("F0");
            }
            else
            {
                // Fixed-point text keeps trailing zeros, e.g. 2.5 with 2 gives "2.50".
                // decimal.Round rejects more than 28 places, which lands in the catch and yields
                // an empty string.
                gValue = decimal.Round(gValue, gDigits);
                roundedText = gValue.ToString("F" + gDigits);
            }
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static string Round(double gValue, int gDigits)
    {
        var roundedText = "";
        // NaN gives an empty string. Infinities are turned into "-OL" or "+OL" before the decimal
        // conversion, which would otherwise overflow.
        if (double.IsNaN(gValue))
        {
            return roundedText;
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

            // Delegates to the decimal overload, which also supplies trailing zeros and the
            // current culture's decimal separator.
            roundedText = Round(Convert.ToDecimal(gValue), gDigits);
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static string RoundWithSymbol(double gValue, int gDigits)
    {
        var roundedText = "";
        if (double.IsNaN(gValue))
        {
            return roundedText;
        }

        try
        {
            roundedText = Round(Convert.ToDecimal(gValue), gDigits);
            // A "+" is added only for positive values whose text differs from zero at the same
            // precision. For example, 0.004 with 2 stays "0.00", while 1.5 with 1 becomes "+1.5".
            // Infinities are not special-cased here; they fail the decimal conversion and give an
            // empty string.
            if (roundedText != 0.ToString("F" + gDigits) && gValue > 0)
            {
                roundedText = "+" + roundedText;
            }
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static string Round(string gValue, int gDigits)
    {
        var roundedText = "";
        if (gValue.Trim() == "")
        {
            return roundedText;
        }

        try
        {
            var value = DataConverter.ToDouble(gValue);
            roundedText = Round(value, gDigits);
        }
        catch
        {
            // On a parse failure the original text is handed back unchanged.
            roundedText = gValue;
        }

        return roundedText;
    }

    public static string Round(string gValue, string gDigits)
    {
        var roundedText = "";
        if (gValue.Trim() == "")
        {
            return roundedText;
        }

        if (gDigits.Trim() == "")
        {
            gDigits = "0";
        }

        try
        {
            // A non-integer digit count also lands in the catch and returns the original text.
            var digits = int.Parse(gDigits);
            var value = DataConverter.ToDouble(gValue);
            roundedText = Round(value, digits);
        }
        catch
        {
            roundedText = gValue;
        }

        return roundedText;
    }

    public static double RoundDouble45(double gValue, int gDigits)
    {
        var result = gValue;
        try
        {
            var formattedText = "";
            // Rounding happens in the "F" formatting, and the text is parsed back with the current
            // culture, so no decimal conversion limits the range.
            if (gDigits < 0)
            {
                // Negative digits, e.g. 1234 with -2: scaled to 12.34, formatted as "12.3", then
                // multiplied back to 1230.
                gValue *= Math.Pow(10, gDigits);
                formattedText = gValue.ToString("F1");
                gValue = DataConverter.ToDouble(formattedText);
                result = gValue * Math.Pow(10, gDigits * -1);
            }
            else
            {
                formattedText = gValue.ToString("F" + gDigits);
                result = DataConverter.ToDouble(formattedText);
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

            var digits = int.Parse(gDigits);
            result = DataConverter.ToDouble(gValue);
            result = RoundDouble45(result, digits);
        }
        catch
        {
            result = DataConverter.ToDouble(gValue);
        }

        return result;
    }

    public static string Round45(double gValue, int gDigits)
    {
        var roundedText = "";
        if (double.IsNaN(gValue))
        {
            return roundedText;
        }

        try
        {
            if (gDigits < 0)
            {
                gValue *= Math.Pow(10, gDigits);
                gValue = DataConverter.ToDouble(gValue.ToString("F1"));
                gValue *= Math.Pow(10, gDigits * -1);
                roundedText = gValue.ToString("F0");
            }
            else
            {
                // Formatting alone does the rounding, so infinities are not special-cased and
                // produce the culture's infinity text.
                roundedText = gValue.ToString("F" + gDigits);
            }
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static string RoundDeviation45(double gValue, int gDigits)
    {
        var roundedText = "";
        if (double.IsNaN(gValue))
        {
            return roundedText;
        }

        try
        {
            if (gDigits < 0)
            {
                gValue *= Math.Pow(10, gDigits);
                gValue = DataConverter.ToDouble(gValue.ToString("F1"));
                gValue *= Math.Pow(10, gDigits * -1);
                roundedText = gValue.ToString("F0");
            }
            else
            {
                roundedText = gValue.ToString("F" + gDigits);
            }

            // Same sign rule as RoundWithSymbol. In the negative-digit branch gValue was scaled by
            // a positive factor, so its sign is unchanged for this check.
            if (roundedText != 0.ToString("F" + gDigits) && gValue > 0)
            {
                roundedText = "+" + roundedText;
            }
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static string Round45(string gValue, int gDigits)
    {
        var roundedText = "";
        if (gValue.Trim() == "")
        {
            return roundedText;
        }

        try
        {
            var value = DataConverter.ToDouble(gValue);
            roundedText = Round45(value, gDigits);
        }
        catch
        {
            // Unparseable value text is returned as given.
            roundedText = gValue;
        }

        return roundedText;
    }

    public static string Round45(string gValue, string gDigits)
    {
        var roundedText = "";
        if (gValue.Trim() == "")
        {
            return roundedText;
        }

        if (gDigits.Trim() == "")
        {
            gDigits = "0";
        }

        try
        {
            var digits = int.Parse(gDigits);
            var value = DataConverter.ToDouble(gValue);
            roundedText = Round45(value, digits);
        }
        catch
        {
            roundedText = gValue;
        }

        return roundedText;
    }

    public static int GetDataDigits(double data)
    {
        var maxDigits = 15;
        var result = 0;
        // Finds the fewest decimals whose fixed-point text parses back to exactly the same double.
        // For example, 2.5 gives 1, and 0.1 gives 1 because "0.1" reparses to the same double.
        // Values that never round-trip within 14 places, NaN included, give 15.
        for (var digits = 0; digits < maxDigits; digits++)
        {
            if (double.Parse(data.ToString($"F{digits}")) == data)
            {
                result = digits;
                break;
            }

            if (digits == maxDigits - 1)
            {
                result = maxDigits;
            }
        }

        return result;
    }

    public static string RoundDataByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        var result = "";
        try
        {
            // A NaN source gives empty text; a NaN step returns the source as default double text,
            // unrounded.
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

            // The casts throw for infinities or out-of-range doubles, and the catch turns that
            // into an empty string.
            var value = (decimal)gSourceData;
            var step = (decimal)gFormatData;
            var multiplier = Convert.ToDecimal(gMPL);
            // A zero or negative multiplier yields empty text. Otherwise the effective step is the
            // step times the multiplier, e.g. 0.05 times 2 is 0.1.
            if (multiplier <= 0m)
            {
                result = "";
                return result;
            }

            var sign = 1;
            if (value < 0m)
            {
                sign = -1;
            }

            step *= multiplier;
            var isIntegerStep = false;
            var scale = 1m;
            // An integer step is divided by 10 to the power of its digit count and scaled back
            // before formatting. e.g. source 1234 with step 5: scale is 10, giving 123.4 with step
            // 0.5, then 247 steps, 123.5, and "1235".
            if (step > 0m && decimal.Truncate(step) == step)
            {
                isIntegerStep = true;
                var stepText = decimal.Truncate(step).ToString("F0");
                scale = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(stepText.Length)));
                value /= scale;
                step /= scale;
            }

            var stepDecimals = 0;
            var shiftedStep = step;
            // Counts the step's decimals by shifting it left until no fraction is left, e.g. 0.25
            // gives 2 and a scaled integer step of 0.5 gives 1. A negative step leaves the count
            // at 0.
            while (decimal.Truncate(shiftedStep) - shiftedStep < 0m)
            {
                shiftedStep *= 10m;
                stepDecimals++;
            }

            // A zero step divides by zero here and ends in the catch as an empty string.
            value /= step;
            // Math.Round on decimal rounds half to even. For example, 0.125 with step 0.05 is 2.5
            // steps, rounded to 2, giving "0.10".
            value = decimal.Truncate(Math.Round(value, 0)) * step;
            if (!isIntegerStep)
            {
                result = value.ToString("F" + stepDecimals);
            }
            else
            {
                value *= scale;
                result = value.ToString("F0");
            }

            sign++;
        }
        catch
        {
            result = "";
        }

        return result;
    }

    public static string RoundDeviationByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        var roundedText = "";
        try
        {
            if (double.IsNaN(gSourceData))
            {
                roundedText = "";
                return roundedText;
            }

            if (double.IsNaN(gFormatData))
            {
                roundedText = gSourceData.ToString();
                return roundedText;
            }

            var value = (decimal)gSourceData;
            var step = (decimal)gFormatData;
            var multiplier = Convert.ToDecimal(gMPL);
            if (multiplier <= 0m)
            {
                roundedText = "";
                return roundedText;
            }

            // Unlike RoundDataByResolution, the sign here decides the "+" prefix, and a zero value
            // gets sign 0.
            var sign = 0;
            if (value > 0m)
            {
                sign = 1;
            }
            else if (value < 0m)
            {
                sign = -1;
            }

            step *= multiplier;
            var isIntegerStep = false;
            var scale = 1m;
            if (step > 0m && decimal.Truncate(step) == step)
            {
                isIntegerStep = true;
                var stepText = decimal.Truncate(step).ToString("F0");
                scale = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(stepText.Length)));
                value /= scale;
                step /= scale;
            }

            var stepDecimals = 0;
            var shiftedStep = step;
            while (decimal.Truncate(shiftedStep) - shiftedStep < 0m)
            {
                shiftedStep *= 10m;
                stepDecimals++;
            }

            value /= step;
            value = decimal.Truncate(Math.Round(value, 0)) * step;
            if (!isIntegerStep)
            {
                roundedText = value.ToString("F" + stepDecimals);
            }
            else
            {
                value *= scale;
                roundedText = value.ToString("F0");
            }

            // Positive inputs whose text is not zero at the step's precision get a "+". For
            // example, 0.26 with step 0.1 gives 2.6 steps, rounded to 3, giving "+0.3".
            if (roundedText != 0.ToString("F" + stepDecimals) && sign == 1)
            {
                roundedText = "+" + roundedText;
            }
        }
        catch
        {
            roundedText = "";
        }

        return roundedText;
    }

    public static double RoundDoubleDataByResolution(double gSourceData, double gFormatData, double gMPL)
    {
        // Returns the source value for NaN, a NaN step, a non-positive multiplier or any
        // exception, instead of empty text.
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

            var value = (decimal)gSourceData;
            var step = (decimal)gFormatData;
            var multiplier = Convert.ToDecimal(gMPL);
            if (multiplier <= 0m)
            {
                result = gSourceData;
                return result;
            }

            var sign = 1;
            if (value < 0m)
            {
                sign = -1;
            }

            step *= multiplier;
            var isIntegerStep = false;
            var scale = 1m;
            if (step > 0m && decimal.Truncate(step) == step)
            {
                isIntegerStep = true;
                var stepText = decimal.Truncate(step).ToString("F0");
                scale = Convert.ToDecimal(Math.Pow(10, Convert.ToDouble(stepText.Length)));
                value /= scale;
                step /= scale;
            }

            var stepDecimals = 0;
            var shiftedStep = step;
            while (decimal.Truncate(shiftedStep) - shiftedStep < 0m)
            {
                shiftedStep *= 10m;
                stepDecimals++;
            }

            value /= step;
            value = decimal.Truncate(Math.Round(value, 0)) * step;
            if (!isIntegerStep)
            {
                // The snapped multiple is returned as a double, rounded again through RoundDouble.
                // For example, 1.234 with step 0.01 gives 1.23.
                result = RoundDouble(Convert.ToDouble(value), stepDecimals);
            }
            else
            {
                value *= scale;
                result = RoundDouble(Convert.ToDouble(value), 0);
            }

            sign++;
        }
        catch
        {
            result = gSourceData;
        }

        return result;
    }

    public static string GetBindingValue(double numericValue, int roundDigits)
    {
        // Shorthand for no unit and no sign.
        return GetBindingValue(numericValue, roundDigits, "", false);
    }

    public static string GetBindingValue(double numericValue, int roundDigits, string unit)
    {
        return GetBindingValue(numericValue, roundDigits, unit, false);
    }

    public static string GetBindingValue(double numericValue, int roundDigits, string unit, bool symbolRound)
    {
        var bindingText = "";
        // NaN becomes an empty string without the unit. Otherwise the unit is appended to the
        // rounded text, which is signed when symbolRound is true. Infinities give "+OL" or "-OL"
        // unsigned, but empty text when signed, and the unit is still appended.
        if (double.IsNaN(numericValue))
        {
            bindingText = "";
        }
        else if (!symbolRound)
        {
            bindingText = Round(numericValue, roundDigits) + unit;
        }
        else
        {
            bindingText = RoundWithSymbol(numericValue, roundDigits) + unit;
        }

        return bindingText;
    }

    public static string TailComplementZeroToCertainDigits(double numericValue, int roundDigits)
    {
        var paddedText = "";
        var dataDigits = GetDataDigits(numericValue);
        // A value that already has at least roundDigits decimals is printed through decimal
        // unrounded, e.g. 1.2345 with 2 gives "1.2345". Otherwise it is padded, e.g. 1.5 with 3
        // gives "1.500". NaN and infinities go through GetBindingValue.
        if (dataDigits < roundDigits || double.IsNaN(numericValue) || double.IsInfinity(numericValue))
        {
            paddedText = GetBindingValue(numericValue, roundDigits);
        }
        else
        {
            paddedText = ((decimal)numericValue).ToString();
        }

        return paddedText;
    }
}
