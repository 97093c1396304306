/*
 * Turns UTC timestamps into local-time display strings. GetFormatStr builds the pattern from the
 * user's personalization setting, or uses a fixed default, and Format_Local and
 * Format_Local_WithoutSecond both use it. The file-name variant always uses a fixed compact
 * pattern. Format renders every result with en-US culture.
 */
using IXVOTRA.NngClient.API;
using System;
using System.Globalization;
using Obdalio.Log;

namespace IXVOTRA.UI.Util
{
    /// <summary>
    /// 将数据库的UTC时间，转换成需要的字符串
    /// </summary>
    public class DateTimeHelper
    {
        /// <summary>
        /// 从UTC时间转成本地时间，并展示为字符串
        /// </summary>
        /// <param name="utcDateTime"></param>
        /// <returns></returns>
        public static string Format_Local(DateTime utcDateTime)
        {
            string dateTimeFormatStr = GetFormatStr();

            // ToLocalTime treats a value of Unspecified kind as UTC and returns a Local-kind value
            // unchanged.
            return Format(utcDateTime.ToLocalTime(), dateTimeFormatStr);
        }

        /// <summary>
        /// 从UTC时间转成本地时间，并展示为字符串（不带秒）
        /// </summary>
        /// <param name="utcTicks"></param>
        /// <returns></returns>
        public static string Format_Local_WithoutSecond(long utcTicks)
        {
            string dateTimeFormatStr = GetFormatStr();
            // Only the exact text ":ss" is removed. For example, "yyyy/MM/dd HH:mm:ss" becomes
            // "yyyy/MM/dd HH:mm", and a pattern without ":ss" is left as it is.
            dateTimeFormatStr = dateTimeFormatStr.Replace(":ss", "");
            // The ticks are marked as UTC so that ToLocalTime shifts them to local time rather
            // than leaving them unchanged.
            DateTime utcDateTime = new DateTime(utcTicks, DateTimeKind.Utc);

            return Format(utcDateTime.ToLocalTime(), dateTimeFormatStr);
        }

        /// <summary>
        /// 从UTC时间转成本地时间，并展示为字符串（指定格式）
        /// </summary>
        /// <param name="utcDateTime"></param>
        /// <returns></returns>
        public static string Format_Local_FileName(DateTime utcDateTime)
        {
            string dateTimeFormatStr = "yyyyMMdd_HHmmss";

            return Format(utcDateTime.ToLocalTime(), dateTimeFormatStr);
        }

        private static string GetFormatStr()
        {
            string dateTimeFormatStr;
            var userSelectDateTimeFormat = PersonalizationAPI.GetDateTimeFormat();
            if (userSelectDateTimeFormat != null)
            {
                // The date and time patterns are joined with one space, and the setting is read
                // again on every call.
                dateTimeFormatStr = userSelectDateTimeFormat.DateFormat + " " + userSelectDateTimeFormat.TimeFormat;
            }
            else
            {
                dateTimeFormatStr = "yyyy/MM/dd HH:mm:ss";
            }

            return dateTimeFormatStr;
        }

        private static string Format(DateTime dateTime, string dateTimeFormatStr)
        {
            // The fixed culture decides the "/" and ":" separators and any month or day names, so
            // the output does not depend on the machine's regional settings.
            var dateTimeStr = dateTime.ToString(dateTimeFormatStr, CultureInfo.GetCultureInfo("en-US"));
            return dateTimeStr;
        }
    }
}
