/*
 * Static helpers that convert between strings, objects and numbers. The IC-named methods parse and
 * format with the invariant culture, so text round-trips the same under any regional setting. The
 * Parse-based methods and the plain TryParse calls follow the current culture instead. The
 * TryParse wrappers report failure with false and leave the out value at 0, while the Parse
 * wrappers and SplitWithIC throw. The join and split helpers build on the single-value converters,
 * and pairing an invariant join with an invariant split keeps data readable across cultures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Configuration;

public class DataConverter
{
    /// <summary>
    ///     字符串转成单精度浮点数（目前该版本使用）
    /// </summary>
    public static float ToFloat(string gValue)
    {
        // Uses the current culture with NumberStyles.Float, so thousands separators are rejected
        // and bad or null input throws.
        return float.Parse(gValue, NumberStyles.Float);
    }

    /// <summary>
    ///     字符串转成双精度浮点数（目前该版本使用）
    /// </summary>
    public static double ToDouble(string gValue)
    {
        return double.Parse(gValue, NumberStyles.Float);
    }

    /// <summary>
    ///     字符串转成定点小数（目前该版本使用）
    /// </summary>
    public static decimal ToDecimal(string gValue)
    {
        // NumberStyles.Float lets decimal accept exponent notation, e.g. "1.5E2" gives 150.
        return decimal.Parse(gValue, NumberStyles.Float);
    }

    /// <summary>
    ///     无关地区的字符串转换为Double类型
    /// </summary>
    public static bool ICStringToDouble(string icStr, out double value)
    {
        value = 0;
        // Null or empty input fails before parsing. NumberStyles.Any also accepts thousands
        // separators and parentheses, read with invariant rules, where the period is the decimal
        // point.
        if (string.IsNullOrEmpty(icStr))
        {
            return false;
        }

        return double.TryParse(
            icStr,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out value
        );
    }

    /// <summary>
    ///     无关地区的字符串转换为Decimal类型
    /// </summary>
    public static bool ICStringToDecimal(string icStr, out decimal value)
    {
        // Same invariant parsing as ICStringToDouble, but the decimal parse also fails on values
        // outside decimal's range.
        value = 0;
        if (string.IsNullOrEmpty(icStr))
        {
            return false;
        }

        return decimal.TryParse(
            icStr,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out value
        );
    }

    /// <summary>
    ///     浮点数转换为无关文化及语言的字符串
    /// </summary>
    public static string FloatToICString(float valueD)
    {
        // Invariant culture keeps the period as the decimal point, e.g. 1.5f gives "1.5" even
        // where the local separator is a comma.
        return valueD.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     浮点数转换为无关文化及语言的字符串
    /// </summary>
    public static string DoubleToICString(double valueD)
    {
        return valueD.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     双精度数按指定小数位转换为无关地区的字符串
    /// </summary>
    public static string DoubleToICString(double valueD, int digits)
    {
        // Fixed-point with the given number of decimals, e.g. 3.14159 with digits 2 gives "3.14".
        return valueD.ToString($"F{digits}", CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     定点小数转字符串
    /// </summary>
    public static string DecimalToICString(decimal valueM)
    {
        return valueM.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    ///     将一个对象转换为字符串形式
    ///     DBNull或者值为null的对象返回空的字符串
    /// </summary>
    public static string ObjectToString(object obj)
    {
        // Null and DBNull both map to an empty string, and the ObjectTo* parsers then fail on that
        // text and return false.
        if (obj == null || obj is DBNull)
        {
            return "";
        }

        return obj.ToString();
    }

    /// <summary>
    ///     将一个对象转换为整数形式
    ///     DBNull或者值为null的对象返回false
    /// </summary>
    public static bool ObjectToInt32(object obj, out int value)
    {
        value = 0;
        // Parses the object's text with the current culture.
        return int.TryParse(ObjectToString(obj), out value);
    }

    /// <summary>
    ///     将一个对象转换为双精度形式
    ///     DBNull或者值为null的对象返回false
    /// </summary>
    public static bool ObjectToDouble(object obj, out double value)
    {
        value = 0;
        // double.TryParse without styles uses Float plus thousands separators under the current
        // culture.
        return double.TryParse(ObjectToString(obj), out value);
    }

    /// <summary>
    ///     定点小数转换
    /// </summary>
    public static bool ObjectToDecimal(object obj, out decimal value)
    {
        value = default;
        // decimal.TryParse without styles uses NumberStyles.Number, so exponent text such as "1e3"
        // fails here even though ObjectToDouble accepts it.
        return decimal.TryParse(ObjectToString(obj), out value);
    }

    /// <summary>
    /// 转换构建为显示字符串
    /// </summary>
    /// <param name="data"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static string DoubleNullToString(double? data, string format)
    {
        var displayString = string.Empty;
        if (data.HasValue)
        {
            var v = data.Value;
            if (!string.IsNullOrEmpty(format))
            {
                // The format string is applied with the current culture; a null input value yields
                // an empty string.
                displayString = v.ToString(format);
            }
            else
            {
                displayString = v.ToString();
            }
        }

        return displayString;
    }

    /// <summary>
    /// 转换构建为显示字符串
    /// </summary>
    /// <param name="data"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static string DoubleToString(double data, string format)
    {
        var displayString = string.Empty;

        // An empty or null format falls back to the default ToString.
        if (!string.IsNullOrEmpty(format))
        {
            displayString = data.ToString(format);
        }
        else
        {
            displayString = data.ToString();
        }

        return displayString;
    }

    /// <summary>
    ///     解析全球化字符串为数据数组
    /// </summary>
    /// <param name="str"></param>
    /// <param name="splitChar"></param>
    /// <returns></returns>
    public static double[] StringToDoubleArray(string str, char splitChar)
    {
        // Each piece is parsed with the current culture. Any piece that fails, including an empty
        // piece between adjacent separators, makes the whole result null; a null str throws.
        var strArray = str.Split(splitChar);
        if (strArray.Length == 0)
        {
            return null;
        }

        var array = new double[strArray.Length];
        for (var i = 0; i < array.Length; i++)
        {
            if (!double.TryParse(strArray[i], out array[i]))
            {
                return null;
            }
        }

        return array;
    }

    /// <summary>
    ///     将double数组连接起来转为相应的and字符串
    /// </summary>
    /// <param name="data"></param>
    /// <param name="split"></param>
    /// <returns></returns>
    public static string JoinWithIC(double[] data, string split)
    {
        // Each element is formatted invariantly, e.g. {1.5, 2} with split ";" gives "1.5;2". A
        // null array throws.
        if (data.Length == 0)
        {
            return "";
        }

        var result = DoubleToICString(data[0]);
        for (var i = 1; i < data.Length; i++)
        {
            result = result + split + DoubleToICString(data[i]);
        }

        return result;
    }

    /// <summary>
    ///     将double数组连接起来转为相应的and字符串
    /// </summary>
    /// <param name="data"></param>
    /// <param name="split"></param>
    /// <returns></returns>
    public static string JoinWithSplit(List<double> data, string split)
    {
        if (data.Count == 0)
        {
            return "";
        }

        // Unlike JoinWithIC, elements use the current culture, so the text may contain commas as
        // decimal separators.
        var result = data[0].ToString();
        for (var i = 1; i < data.Count; i++)
        {
            result = result + split + data[i];
        }

        return result;
    }

    /// <summary>
    ///     将string转换为double数组
    /// </summary>
    /// <param name="data"></param>
    /// <param name="splitChar"></param>
    /// <returns></returns>
    /// <exception cref="InvalidCastException"></exception>
    public static List<double> SplitWithIC(string data, char splitChar)
    {
        // Null or empty input gives an empty list. Any piece that fails invariant parsing aborts
        // the whole call with InvalidCastException.
        if (string.IsNullOrEmpty(data))
        {
            return new List<double>();
        }

        var datas = data.Split(splitChar);
        var result = new List<double>();
        for (var j = 0; j < datas.Length; j++)
        {
            if (ICStringToDouble(datas[j], out var dataDB))
            {
                result.Add(dataDB);
            }
            else
            {
                throw new InvalidCastException("Data Conversion Error");
            }
        }

        return result;
    }

    /// <summary>
    ///     比较两个数大小
    /// </summary>
    public static bool DoubleEqual(double d1, double d2, double tol)
    {
        // Uses strict less-than, so a difference exactly equal to tol counts as unequal. For
        // example, 1.0 and 1.05 with tol 0.1 count as equal.
        return Math.Abs(d1 - d2) < tol;
    }

    /// <summary>
    ///     转换数据类型D
    /// </summary>
    /// <param name="strValue"></param>
    /// <param name="dValue"></param>
    /// <returns></returns>
    public static bool DoubleTryParse(string strValue, out double dValue)
    {
        if (!double.TryParse(strValue, out dValue))
        {
            return false;
        }

        // Rejects a parse that produced positive or negative infinity; NaN is still accepted.
        if (double.IsInfinity(dValue))
        {
            return false;
        }

        return true;
    }
}
