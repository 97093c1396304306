/*
 * Twenty-nine language-resource keys, each a const string equal to its own name. Lookups index
 * LanguageHelper.LanguageResource with them, so a changed value here must match a key in the
 * language dictionaries.
 */
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 语言资源键（LanguageHelper.LanguageResource 的键）
    /// </summary>
    public static class Language
    {
        public const string LAN_AtmosphericPressure = "LAN_AtmosphericPressure";
        public const string LAN_CustomPressureUnit = "LAN_CustomPressureUnit";
        public const string LAN_ElectricalModule = "LAN_ElectricalModule";
        public const string LAN_Extend = "LAN_Extend";
        /// <summary>
        /// Shares its value with LanKeyStrings.LAN_Failed and the "LAN_Failed" literal in
        /// DecompressionViewModel; all three read the same entry.
        /// </summary>
        public const string LAN_Failed = "LAN_Failed";
        public const string LAN_FirmwareVersion = "LAN_FirmwareVersion";
        public const string LAN_Gas = "LAN_Gas";
        public const string LAN_Host = "LAN_Host";
        public const string LAN_InstrumentRange = "LAN_InstrumentRange";
        public const string LAN_Internal = "LAN_Internal";
        /// <summary>
        /// Same value as LanKeyStrings.LAN_Module.
        /// </summary>
        public const string LAN_Module = "LAN_Module";
        public const string LAN_Oil = "LAN_Oil";
        public const string LAN_Pressure = "LAN_Pressure";
        public const string LAN_ProductInfo_ControlUnit = "LAN_ProductInfo_ControlUnit";
        public const string LAN_ProductInfo_HardWareVersion = "LAN_ProductInfo_HardWareVersion";
        public const string LAN_ProductInfo_HighPressure = "LAN_ProductInfo_HighPressure";
        public const string LAN_ProductInfo_LowPressure = "LAN_ProductInfo_LowPressure";
        public const string LAN_ProductInfo_MainVersion = "LAN_ProductInfo_MainVersion";
        public const string LAN_ProductInfo_Model = "LAN_ProductInfo_Model";
        public const string LAN_ProductInfo_PressureRange = "LAN_ProductInfo_PressureRange";
        public const string LAN_ProductInfo_SN = "LAN_ProductInfo_SN";
        public const string LAN_Save = "LAN_Save";
        public const string LAN_TemperatureUnit = "LAN_TemperatureUnit";
        /// <summary>
        /// Same value as LanKeyStrings.LAN_Tip, which the dialogs in several view models also index
        /// as a literal.
        /// </summary>
        public const string LAN_Tip = "LAN_Tip";
        public const string LAN_UnitCollectionConfig = "LAN_UnitCollectionConfig";
        public const string LAN_VelocityUnit = "LAN_VelocityUnit";
        public const string LAN_Version = "LAN_Version";
        public const string LAN_Water = "LAN_Water";
        public const string LAN_WorkingMedium = "LAN_WorkingMedium";
    }
}
