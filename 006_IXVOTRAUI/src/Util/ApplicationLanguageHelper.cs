/*
 * Maps a PressureType to its localized label from LanguageHelper.LanguageResource. Gauge and
 * Absolute each have their own key, and every other value, not only Differential, falls back to
 * the differential text.
 */
using Configuration;
using Obdalio.Core;

namespace IXVOTRA.UI.Util
{
    /// <summary>
    /// 根据数据，返回应用程序内部的多语言文本
    /// </summary>
    public class ApplicationLanguageHelper
    {
        public static string GetPTypeLanguage(PressureType pressureType)
        {
            if (pressureType == PressureType.Gauge)
                return LanguageHelper.LanguageResource["LAN_Gauge"];
            else if (pressureType == PressureType.Absolute)
                return LanguageHelper.LanguageResource["LAN_Absolute"];
            else
                return LanguageHelper.LanguageResource["LAN_Differential"];
        }
    }
}
