/*
 * Rounds doubles to a total digit length. The integer digits of the magnitude are counted against
 * a table of powers of ten, and what remains of the requested length becomes the decimal places
 * used by Round and RoundToString. Separate helpers count the places needed to reach the first
 * nonzero digit of a fraction, and build a resolution of 10 to the minus length.
 */
using System;

namespace Configuration;

public class DataLengthRound
{
    /// <summary>
    /// Thresholds 10 through 1e9; a magnitude below the entry at index i has i+1 integer digits.
    /// </summary>
    private static readonly double[] _roundLimit = { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000 };

    public static double Round(double value, int length)
    {
        if (length <= 0)
        {
            return value;
        }

        var digits = GetDigits(value, length);
        return Math.Round(value, digits);
    }

    public static string RoundToString(double value, int length)
    {
        if (length <= 0)
        {
            return value.ToString();
        }

        var digits = GetDigits(value, length);
        return Math.Round(value, digits).ToString("F" + digits);
    }

    /// <summary>
    ///     根据有效位长度，和数据自身的大小，得到小数位长度
    /// </summary>
    /// <param name="value"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static int GetDigits(double value, int length)
    {
        // Example: value 123.456 with length 5. Since 123.456 < 1000 at index 2, it has 3 integer
        // digits, leaving 5-3 = 2 decimals. Magnitudes of 1e9 or more leave digits at -1, which
        // then becomes 0 decimals. Values below 1 count as one integer digit.
        var digits = -1;
        var magnitude = Math.Abs(value);
        for (var i = 0; i < _roundLimit.Length; i++)
        {
            if (magnitude < _roundLimit[i])
            {
                digits = i + 1;
                break;
            }
        }

        if (digits < 0)
        {
            digits = 0;
        }
        else
        {
            digits = length - digits;
        }


        // A length shorter than the integer part is clamped to 0 decimals rather than rounding
        // into the integer digits.
        if (digits < 0)
        {
            digits = 0;
        }


        return digits;
    }

    /// <summary>
    ///     获取数据应该保留小数点后多少位
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int GetDigits(double value)
    {
        var magnitude = Math.Abs(value);
        if (magnitude == 0.0)
        {
            return 0;
        }

        var digits = 0;
        // Multiplies by 10 until the magnitude reaches 1, e.g. 0.0045 takes 3 steps (0.045, 0.45,
        // 4.5) and returns 3. Values of 1 or more return 0.
        while (true)
        {
            if (magnitude >= 1.0)
            {
                break;
            }

            digits++;
            magnitude *= 10.0;
        }

        return digits;
    }

    /// <summary>
    ///     分辨率。1E-xxx
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static double GetResolution(int length)
    {
        // Negative lengths give 1.0; otherwise length 3 gives 0.001.
        if (length < 0)
        {
            return 1.0;
        }

        return Math.Pow(10.0, -length);
    }
}
