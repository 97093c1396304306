/*
 * Defines the string keys used to look up localized text, one constant per key. Each value repeats
 * its constant name exactly. Other view models also pass the same kind of key as a bare literal,
 * such as language["LAN_Tip"], so a literal and a constant reach the same entry only while their
 * text is identical.
 */
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 语言资源键（LanguageHelper.LanguageResource 的键）
    /// </summary>
    public static class LanguageConstant
    {
        /// <summary>
        /// Lookups match the string value, not the constant's name. Renaming a constant while
        /// keeping its value keeps the same resource entry.
        /// </summary>
        public const string LAN_AdvancedConfiguration = "LAN_AdvancedConfiguration";
        public const string LAN_CalibrationOverdueRemind = "LAN_CalibrationOverdueRemind";
        public const string LAN_CalibrationRecord = "LAN_CalibrationRecord";
        /// <summary>
        /// The value is matched character for character, so it and the resource entry must change
        /// together.
        /// </summary>
        public const string LAN_Communcation = "LAN_Communcation";
        public const string LAN_ControlSetting = "LAN_ControlSetting";
        public const string LAN_ElectricalMeasurementCalibration = "LAN_ElectricalMeasurementCalibration";
        public const string LAN_ExpansionInterface = "LAN_ExpansionInterface";
        public const string LAN_ExtModuleOfflineWarningInfo = "LAN_ExtModuleOfflineWarningInfo";
        public const string LAN_FirmwareUpdate = "LAN_FirmwareUpdate";
        public const string LAN_GasSourceModuleCalibration = "LAN_GasSourceModuleCalibration";
        public const string LAN_Information = "LAN_Information";
        public const string LAN_InstrumentedModuleOfflineWarningInfo = "LAN_InstrumentedModuleOfflineWarningInfo";
        public const string LAN_LiquidSourceModuleCalibration = "LAN_LiquidSourceModuleCalibration";
        public const string LAN_Maintenance = "LAN_Maintenance";
        public const string LAN_MeasureSetting = "LAN_MeasureSetting";
        public const string LAN_ModuleAutoCalibration = "LAN_ModuleAutoCalibration";
        public const string LAN_Password = "LAN_Password";
        public const string LAN_PasswordIsError = "LAN_PasswordIsError";
        public const string LAN_Personalization = "LAN_Personalization";
        public const string LAN_PressureModuleCalibration = "LAN_PressureModuleCalibration";
        public const string LAN_RestoreFactory = "LAN_RestoreFactory";
        public const string LAN_Service = "LAN_Service";
        public const string LAN_System = "LAN_System";
        public const string LAN_SystemCalibration = "LAN_SystemCalibration";
        /// <summary>
        /// WarningWindowStrategySettingViewModel.Save writes this key as the literal "LAN_Tip", so
        /// that literal must stay equal to this value.
        /// </summary>
        public const string LAN_Tip = "LAN_Tip";
        public const string LAN_UDiskIsOfflineTip = "LAN_UDiskIsOfflineTip";
        public const string LAN_UnbindGroupWarn = "LAN_UnbindGroupWarn";
        public const string LAN_ValvesSelfCalibration = "LAN_ValvesSelfCalibration";
        public const string LAN_bindGroupWarn = "LAN_bindGroupWarn";
    }
}
