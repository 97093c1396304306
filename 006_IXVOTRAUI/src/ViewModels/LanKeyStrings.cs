/*
 * Twenty language-resource keys, each equal to its own name, so a constant and the same literal
 * look up the same resource. As const strings, they are compiled into the code that uses them.
 */
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 语言资源键（LanguageHelper.LanguageResource 的键）
    /// </summary>
    public static class LanKeyStrings
    {
        public const string LAN_BarometerModule = "LAN_BarometerModule";
        public const string LAN_CancelZero = "LAN_CancelZero";
        public const string LAN_CancelZeroDone = "LAN_CancelZeroDone";
        public const string LAN_ClearCalibrationData = "LAN_ClearCalibrationData";
        public const string LAN_Complete = "LAN_Complete";
        /// <summary>
        /// Same value as Language.LAN_Failed, so either constant reaches the same text.
        /// </summary>
        public const string LAN_Failed = "LAN_Failed";
        public const string LAN_IsCancelZero = "LAN_IsCancelZero";
        public const string LAN_IsClearCalibrationData = "LAN_IsClearCalibrationData";
        public const string LAN_IsRestoreSettings = "LAN_IsRestoreSettings";
        public const string LAN_LiquidSourceModule = "LAN_LiquidSourceModule";
        public const string LAN_Module = "LAN_Module";
        public const string LAN_PressureModule = "LAN_PressureModule";
        public const string LAN_RestoreCalibrationData = "LAN_RestoreCalibrationData";
        public const string LAN_RunningInfo_Ext = "LAN_RunningInfo_Ext";
        public const string LAN_RunningInfo_Int = "LAN_RunningInfo_Int";
        public const string LAN_SureDeleteAllRecords = "LAN_SureDeleteAllRecords";
        public const string LAN_SureDeleteSeletedItem = "LAN_SureDeleteSeletedItem";
        /// <summary>
        /// Same value as Language.LAN_Tip and the "LAN_Tip" literals used directly in other view
        /// models.
        /// </summary>
        public const string LAN_Tip = "LAN_Tip";
        public const string LAN_ValvesSelfCalibration = "LAN_ValvesSelfCalibration";
        public const string LAN_ZeroClearing = "LAN_ZeroClearing";
    }
}
