/*
 * Reads and writes the manufacturing configuration kept in one static dictionary of setting
 * collections, where each lookup is addressed by a ConfigFileName converted to its enum member
 * name plus a key string. LoadProduct fills that dictionary from the current manufacturing config
 * directory and its BoardFeature subdirectory, and every getter reads only from it through the
 * private GetSetting wrapper. Each getter builds a new config object, applies built-in defaults
 * where the method defines them, and overwrites a property only when its key exists and its text
 * parses. Each setter turns properties into strings, passes them through SetSetting into the same
 * dictionary, and ends with one SaveMfrConfig call for that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.ConfigCenter.Instruction;
using Obdalio.Core;

namespace IXVOTRA.ConfigCenter
{
    /// <summary>
    /// 列装的生产配置管理
    /// </summary>
    public class MfrConfigManager : ConfigManager
    {
        /// <summary>
        /// Shared store for all manufacturing settings, keyed by the ConfigFileName member name as
        /// a string. It starts empty and is filled by LoadProduct; because it is static, every
        /// getter and setter in this class, from any caller in the process, passes this same
        /// instance to the ConfigManager methods.
        /// </summary>
        private static Dictionary<string, SettingCollections> _MfrConfigs = new Dictionary<string, SettingCollections>();

        #region 公共单板功能配置

        /// <summary>
        /// Builds the common board feature settings from the Feature_Common file. Every key is
        /// handled the same way: look it up, skip it when GetSetting returns null, parse with the
        /// type's TryParse, and assign only on success, so a missing or malformed value leaves
        /// whatever CommonBoardFeatureConfig held after construction. The eleven keys read here are
        /// the same eleven that SetCommonBoardFeatureConfig writes, in matching formats, so a saved
        /// value reads back here.
        /// </summary>
        public static CommonBoardFeatureConfig GetCommonBoardFeatureConfig()
        {
            // A fresh object per call; its initial property values are the fallback for every key
            // below that is absent or fails to parse.
            CommonBoardFeatureConfig config = new CommonBoardFeatureConfig();

            Setting cfg = null;
            // The member name "Feature_Common" is the file key used by GetSetting, SetSetting and
            // SaveMfrConfig alike, so this getter and SetCommonBoardFeatureConfig address the same
            // collection.
            ConfigFileName fileName = ConfigFileName.Feature_Common;

            // Enum.TryParse also accepts numeric text, so a stored "99" would parse into a
            // PressureMedium value that no member has; the IsDefined check rejects such values and
            // keeps the default. The setter writes the member name, which parses back to the same
            // member.
            cfg = GetSetting(fileName, "Feature_Medium");
            if (cfg != null)
            {
                PressureMedium parsedValue;
                if (Enum.TryParse(cfg.Value, out parsedValue) && Enum.IsDefined(typeof(PressureMedium), parsedValue))
                    config.Medium = parsedValue;
            }

            cfg = GetSetting(fileName, "Feature_CheckFrontDoorEnable");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                    config.CheckFrontDoorEnable = parsedValue;
            }

            // Lower and upper are read independently: a malformed upper keeps its default while
            // the lower still takes the file value, and no ordering between the two is enforced in
            // this method.
            cfg = GetSetting(fileName, "Feature_NominalControlPressureLower");
            if (cfg != null)
            {
                double parsedValue;
                if (double.TryParse(cfg.Value, out parsedValue))
                {
                    config.NominalControlPressureLower = parsedValue;
                }
            }

            cfg = GetSetting(fileName, "Feature_NominalControlPressureUpper");
            if (cfg != null)
            {
                double parsedValue;
                if (double.TryParse(cfg.Value, out parsedValue))
                {
                    config.NominalControlPressureUpper = parsedValue;
                }
            }

            // The unit is stored as its numeric Id rather than a name, so the text must parse as
            // int before it is resolved to a unit object.
            cfg = GetSetting(fileName, "Feature_NominalControlPressureUnit");
            if (cfg != null)
            {
                int parsedValue;
                if (int.TryParse(cfg.Value, out parsedValue))
                {
                    // The as cast yields null instead of throwing when the unit returned for that
                    // Id is not a PressureUnit, and that null is what gets assigned.
                    config.NominalControlPressureUnit = Units.GetUnitById(parsedValue) as PressureUnit;
                }
            }

            // Same numeric-text guard as the medium key, using the generic IsDefined overload; a
            // member name as written by SetCommonBoardFeatureConfig passes both checks.
            cfg = GetSetting(fileName, "Feature_NominalControlPressurePType");
            if (cfg != null)
            {
                PressureType parsedValue;
                if (Enum.TryParse(cfg.Value, out parsedValue) && Enum.IsDefined<PressureType>(parsedValue))
                {
                    config.NominalControlPressurePType = parsedValue;
                }
            }


            // Whole seconds only: a stored "2.5" fails int.TryParse and the default stays.
            cfg = GetSetting(fileName, "Feature_FrontDoorOpenWaitingTimeSeconds");
            if (cfg != null)
            {
                int parsedValue;
                if (int.TryParse(cfg.Value, out parsedValue))
                {
                    config.FrontDoor_OpenWaitingTimeSeconds = parsedValue;
                }
            }

            // Written with float.ToString and parsed with float.TryParse, both using the current
            // culture, so the round trip holds while the culture stays the same between save and
            // load; 0.5 saved as "0,5" under a comma-decimal culture would not read back as 0.5
            // under a dot-decimal one.
            cfg = GetSetting(fileName, "Feature_DRVLowPowerPWM");
            if (cfg != null)
            {
                float parsedValue;
                if (float.TryParse(cfg.Value, out parsedValue))
                {
                    config.DRVLowPowerPWM = parsedValue;
                }
            }
            // This and the two flags after it follow the bool pattern: bool.TryParse accepts
            // "True" or "False" in any letter case, which is what bool.ToString writes, while text
            // such as "1" or "yes" fails and leaves the default.
            cfg = GetSetting(fileName, "Feature_CPSAutoCheckEnable");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                {
                    config.CPSAutoCheckEnable = parsedValue;
                }
            }
            cfg = GetSetting(fileName, "Feature_DeadBandSelfAdaptiveEnable");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                {
                    config.DeadBandSelfAdaptiveEnable = parsedValue;
                }
            }
            cfg = GetSetting(fileName, "Feature_ElectronicDecompressorShootThrough");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                {
                    config.ElectronicDecompressorShootThrough = parsedValue;
                }
            }
            // The object returned is new on each call; edits to it change nothing stored until it
            // is passed to SetCommonBoardFeatureConfig.
            return config;
        }

        /// <summary>
        /// Writes all eleven common feature keys into the Feature_Common collection and then saves
        /// that one file. Every property goes through ToString except the pressure unit, which is
        /// stored by its Id so the getter can resolve it again through Units.GetUnitById.
        /// </summary>
        public static void SetCommonBoardFeatureConfig(CommonBoardFeatureConfig config)
        {
            ConfigFileName fileName = ConfigFileName.Feature_Common;
            // Enum ToString writes the member name, which Enum.TryParse in the getter reads back
            // to the same member.
            SetSetting(fileName, "Feature_Medium", config.Medium.ToString());
            SetSetting(fileName, "Feature_CheckFrontDoorEnable", config.CheckFrontDoorEnable.ToString());
            // double.ToString uses the current culture and so does the getter's double.TryParse,
            // so these bounds round-trip only when both run under the same culture.
            SetSetting(fileName, "Feature_NominalControlPressureLower", config.NominalControlPressureLower.ToString());
            SetSetting(fileName, "Feature_NominalControlPressureUpper", config.NominalControlPressureUpper.ToString());
            // Reads Id from the unit, so NominalControlPressureUnit must be non-null when this
            // method is called; otherwise a NullReferenceException ends the method before the
            // remaining keys are set and before the save.
            SetSetting(fileName, "Feature_NominalControlPressureUnit", config.NominalControlPressureUnit.Id.ToString());
            SetSetting(fileName, "Feature_NominalControlPressurePType", config.NominalControlPressurePType.ToString());
            SetSetting(fileName, "Feature_FrontDoorOpenWaitingTimeSeconds", config.FrontDoor_OpenWaitingTimeSeconds.ToString());
            SetSetting(fileName, "Feature_DRVLowPowerPWM", config.DRVLowPowerPWM.ToString());
            SetSetting(fileName, "Feature_CPSAutoCheckEnable", config.CPSAutoCheckEnable.ToString());
            SetSetting(fileName, "Feature_DeadBandSelfAdaptiveEnable", config.DeadBandSelfAdaptiveEnable.ToString());
            SetSetting(fileName, "Feature_ElectronicDecompressorShootThrough", config.ElectronicDecompressorShootThrough.ToString());
            // Every key above is set with saveFlag left at its default of false, and the file is
            // saved once here after all keys are in place; the bool result of the save is
            // discarded, and an exception in any earlier SetSetting means this call is never
            // reached.
            SaveMfrConfig(fileName);
        }
        #endregion

        #region 特殊单板功能配置
        /// <summary>
        /// 缺省备用板功能配置
        /// </summary>
        public static SpecialBoardFeatureConfig GetDefault_BoardFealtConfig()
        {
            // Reads the Feature_Special_None file with no built-in defaults at all: every property
            // keeps SpecialBoardFeatureConfig's own initial value unless its key exists and
            // parses. It reads sixteen keys covering vent pressure, control rate, both stability
            // modes, stability limits, single-side stability, stability seconds and supply
            // ability, but no SupplySource keys.
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_None;

            // The out variable declared in this if condition stays in scope for the rest of the
            // method, which is why later checks reuse it as plain out value instead of declaring a
            // new one. A failed TryParse sets it to 0, but the assignment is then skipped, so that
            // 0 never reaches config; when cfg is null the && short-circuits and TryParse is not
            // called.
            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            // Each stability mode pairs a percentage parsed as double with a seconds count parsed
            // as int, so "1.5" is accepted for the percentage key but the same text leaves a
            // seconds key unchanged.
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            // value2 is the integer counterpart of value, declared at the first int key and reused
            // the same way for every later seconds count in this method.
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            // The key spelling "Feature_StandardModeStablilitySeconds" matches the property name
            // and the key written by SetSpecialBoardFealtConfig; all readers and the writer must
            // use the identical string for a saved value to be found again.
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            // The supply ability bounds are read last; as with the rest of this method, a missing
            // key leaves the initial value the new SpecialBoardFeatureConfig was created with.
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }
            return config;
        }

        /// <summary>
        /// Reads the Feature_Special_HHP file. Unlike the default reader, most properties first
        /// receive a hard-coded default and are then overwritten by the file value when present and
        /// parseable, so a missing key yields that default rather than the type's initial value; it
        /// also reads the two SupplySource limits. Worked case: with no ControlRateUpper key the
        /// result is 5000, with "abc" stored it is still 5000, and with "3000" it becomes 3000.
        /// </summary>
        public static SpecialBoardFeatureConfig GetHHP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_HHP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            // Assigning the default before the lookup is what makes it the fallback: the TryParse
            // branch is the only step that can replace it, and moving this assignment after the
            // lookup would overwrite a valid file value.
            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 5000;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            // Fast mode defaults are 0.05 for the percentage and 1 for the seconds; the standard
            // mode defaults below are 0.005 and 2, so with no file values the fast-mode percentage
            // is ten times the standard one.
            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            // StabilityInPercentLower gets a default of 0.001, but its upper partner read next
            // gets none.
            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            // The vent bounds at the top, StabilityInPercentUpper, the single-side stability
            // values and the stability second bounds get no hard-coded default in this method, so
            // for them the fallback is the type's initial value rather than a figure set here.
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            // The lower supply ability default of 0 is assigned explicitly, so the result here
            // does not depend on the type's initial value for this field.
            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }
           
            config.PressureSupplyAbility_Upper_kPa_Abs = 45100;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            // The SupplySource upper limit and test upper limit defaults here are 48000 and 50000.
            // Of the special board readers, only the HHP, HP, MP and DP ones read these two keys
            // at all.
            config.SupplySourceUpperLimit_kPa = 48000;
            cfg = GetSetting(fileName, "Feature_SupplySourceUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceUpperLimit_kPa = value;
            }

            config.SupplySourceTestUpperLimit_kPa = 50000;
            cfg = GetSetting(fileName, "Feature_SupplySourceTestUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceTestUpperLimit_kPa = value;
            }

            return config;
        }

        /// <summary>
        /// Reads Feature_Special_HP with the same structure and key set as the HHP reader; only
        /// three defaults differ: supply ability upper 28100, supply source upper 28000 and supply
        /// source test upper 30000.
        /// </summary>
        public static SpecialBoardFeatureConfig GetHP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_HP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 5000;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            // With no file value this upper bound is 28100, just above the 28000 supply source
            // default assigned next.
            config.PressureSupplyAbility_Upper_kPa_Abs = 28100;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            config.SupplySourceUpperLimit_kPa = 28000;
            cfg = GetSetting(fileName, "Feature_SupplySourceUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceUpperLimit_kPa = value;
            }

            config.SupplySourceTestUpperLimit_kPa = 30000;
            cfg = GetSetting(fileName, "Feature_SupplySourceTestUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceTestUpperLimit_kPa = value;
            }

            return config;
        }

        /// <summary>
        /// Reads Feature_Special_MP with the HP pattern and key set; its defaults differ in control
        /// rate upper 1000, supply ability upper 8100, supply source upper 8000 and test upper
        /// 14000, while all other defaults equal the HP ones.
        /// </summary>
        public static SpecialBoardFeatureConfig GetMP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_MP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            // Control rate upper defaults to 1000 here, against 5000 in the HHP and HP readers.
            config.ControlRateUpper_kPaPreSecond = 1000;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            config.PressureSupplyAbility_Upper_kPa_Abs = 8100;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            config.SupplySourceUpperLimit_kPa = 8000;
            cfg = GetSetting(fileName, "Feature_SupplySourceUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceUpperLimit_kPa = value;
            }

            config.SupplySourceTestUpperLimit_kPa = 14000;
            cfg = GetSetting(fileName, "Feature_SupplySourceTestUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceTestUpperLimit_kPa = value;
            }
            return config;
        }

        /// <summary>
        /// Reads Feature_Special_IDP with the same default pattern, using control rate upper 200
        /// and supply ability upper 900; no SupplySource keys are read, so both supply source
        /// limits keep the type's initial values.
        /// </summary>
        public static SpecialBoardFeatureConfig GetIDP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_IDP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 200;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            // 900 is the supply ability upper default shared with the DP reader.
            config.PressureSupplyAbility_Upper_kPa_Abs = 900;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            return config;
        }

        /// <summary>
        /// Reads Feature_Special_DP with the same defaults as the IDP reader (control rate upper
        /// 200, supply ability upper 900) and additionally reads the two SupplySource limits,
        /// defaulting them to 400 and 14000.
        /// </summary>
        public static SpecialBoardFeatureConfig GetDP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_DP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 200;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            config.PressureSupplyAbility_Upper_kPa_Abs = 900;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            // Here the supply source upper default of 400 is below the supply ability upper
            // default of 900, unlike the HHP, HP and MP readers, where it sits just under it.
            config.SupplySourceUpperLimit_kPa = 400;
            cfg = GetSetting(fileName, "Feature_SupplySourceUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceUpperLimit_kPa = value;
            }

            config.SupplySourceTestUpperLimit_kPa = 14000;
            cfg = GetSetting(fileName, "Feature_SupplySourceTestUpperLimit_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.SupplySourceTestUpperLimit_kPa = value;
            }
            return config;
        }

        /// <summary>
        /// Reads Feature_Special_LP with control rate upper 200 replaced by 100 and supply ability
        /// upper by 250; like the IDP reader it reads no SupplySource keys.
        /// </summary>
        public static SpecialBoardFeatureConfig GetLP_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_LP;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            config.ControlRateLower_kPaPreSecond = 0.01;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 100;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            config.FastModeStabilityInPercent = 0.05;
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            config.FastModeStabilitySeconds = 1;
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            config.StandardModeStablilitySeconds = 2;
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            config.StabilityInPercentLower = 0.001;
            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }

            config.PressureSupplyAbility_Lower_kPa_Abs = 0;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            config.PressureSupplyAbility_Upper_kPa_Abs = 250;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }

            return config;
        }

        /// <summary>
        /// Reads Feature_Special_HPL with fewer hard-coded defaults: only the two control rate
        /// bounds, the standard mode percentage and the two supply ability bounds get one. Fast
        /// mode values, standard mode seconds, all stability limits and the vent bounds fall back
        /// to the type's initial values, and no SupplySource keys are read.
        /// </summary>
        public static SpecialBoardFeatureConfig GetHPL_BoardFeatureConfig()
        {
            SpecialBoardFeatureConfig config = new SpecialBoardFeatureConfig();

            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Feature_Special_HPL;

            cfg = GetSetting(fileName, "Feature_VentPressureLower_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out double value))
            {
                config.VentPressureLower_KPa = value;
            }
            cfg = GetSetting(fileName, "Feature_VentPressureUpper_KPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.VentPressureUpper_KPa = value;
            }

            // 100.0 / 1000 is a double division that evaluates to 0.1, ten times the 0.01 lower
            // default used by the other readers; the literal 100.0 keeps it from being integer
            // division, which would give 0.
            config.ControlRateLower_kPaPreSecond = 100.0 / 1000;
            cfg = GetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateLower_kPaPreSecond = value;
            }
            config.ControlRateUpper_kPaPreSecond = 10000;
            cfg = GetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.ControlRateUpper_kPaPreSecond = value;
            }

            // No default is assigned before this lookup, so a missing fast-mode key leaves the
            // type's initial value rather than the 0.05 the other readers use.
            cfg = GetSetting(fileName, "Feature_FastModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.FastModeStabilityInPercent = value;
            }
            cfg = GetSetting(fileName, "Feature_FastModeStabilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out int value2))
            {
                config.FastModeStabilitySeconds = value2;
            }
            config.StandardModeStabilityInPercent = 0.005;
            cfg = GetSetting(fileName, "Feature_StandardModeStabilityInPercent");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StandardModeStabilityInPercent = value;
            }
            cfg = GetSetting(fileName, "Feature_StandardModeStablilitySeconds");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StandardModeStablilitySeconds = value2;
            }

            cfg = GetSetting(fileName, "Feature_StabilityInPercentLower");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentLower = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityInPercentUpper");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityInPercentUpper = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideLower_kPa = value;
            }
            cfg = GetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.StabilityValueInSingleSideUpper_kPa = value;
            }

            cfg = GetSetting(fileName, "Feature_StabilitySecondLower");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondLower = value2;
            }
            cfg = GetSetting(fileName, "Feature_StabilitySecondUpper");
            if (cfg != null && int.TryParse(cfg.Value, out value2))
            {
                config.StabilitySecondUpper = value2;
            }


            // The lower supply ability default here is 100 rather than the 0 used elsewhere, and
            // the upper default assigned next is 100100.
            config.PressureSupplyAbility_Lower_kPa_Abs = 100;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Lower_kPa_Abs = value;
            }

            config.PressureSupplyAbility_Upper_kPa_Abs = 100100;
            cfg = GetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs");
            if (cfg != null && double.TryParse(cfg.Value, out value))
            {
                config.PressureSupplyAbility_Upper_kPa_Abs = value;
            }
            return config;
        }

        /// <summary>
        /// Writes seventeen SpecialBoardFeatureConfig values into the collection named by fileName
        /// and saves that file, so one method serves every special board file and the caller picks
        /// which: passing ConfigFileName.Feature_Special_HP updates the collection
        /// GetHP_BoardFeatureConfig reads. The two vent pressure keys the readers load are not
        /// among the keys written here.
        /// </summary>
        public static void SetSpecialBoardFealtConfig(ConfigFileName fileName, SpecialBoardFeatureConfig config)
        {
            // Every double goes through current-culture ToString, matching the readers'
            // current-culture TryParse; 0.01 is written as "0.01" under a culture whose decimal
            // separator is a dot.
            SetSetting(fileName, "Feature_ControlRateLower_kPaPreSecond", config.ControlRateLower_kPaPreSecond.ToString());
            SetSetting(fileName, "Feature_ControlRateUpper_kPaPreSecond", config.ControlRateUpper_kPaPreSecond.ToString());
            SetSetting(fileName, "Feature_FastModeStabilityInPercent", config.FastModeStabilityInPercent.ToString());
            SetSetting(fileName, "Feature_FastModeStabilitySeconds", config.FastModeStabilitySeconds.ToString());
            SetSetting(fileName, "Feature_StandardModeStabilityInPercent", config.StandardModeStabilityInPercent.ToString());
            SetSetting(fileName, "Feature_StandardModeStablilitySeconds", config.StandardModeStablilitySeconds.ToString());
            SetSetting(fileName, "Feature_StabilityInPercentLower", config.StabilityInPercentLower.ToString());
            SetSetting(fileName, "Feature_StabilityInPercentUpper", config.StabilityInPercentUpper.ToString());
            SetSetting(fileName, "Feature_StabilityValueInSingleSideLower_kPa", config.StabilityValueInSingleSideLower_kPa.ToString());
            SetSetting(fileName, "Feature_StabilityValueInSingleSideUpper_kPa", config.StabilityValueInSingleSideUpper_kPa.ToString());
            SetSetting(fileName, "Feature_StabilitySecondLower", config.StabilitySecondLower.ToString());
            SetSetting(fileName, "Feature_StabilitySecondUpper", config.StabilitySecondUpper.ToString());
            SetSetting(fileName, "Feature_PressureSupplyAbility_Lower_kPa_Abs", config.PressureSupplyAbility_Lower_kPa_Abs.ToString());
            SetSetting(fileName, "Feature_PressureSupplyAbility_Upper_kPa_Abs", config.PressureSupplyAbility_Upper_kPa_Abs.ToString());
            SetSetting(fileName, "Feature_SupplySourceUpperLimit_kPa", config.SupplySourceUpperLimit_kPa.ToString());
            SetSetting(fileName, "Feature_VacuumSourceLowerLimit_kPa", config.VacuumSourceLowerLimit_kPa.ToString());
            SetSetting(fileName, "Feature_SupplySourceTestUpperLimit_kPa", config.SupplySourceTestUpperLimit_kPa.ToString());
            // The save result is discarded, so callers cannot tell from this method whether saving
            // succeeded.
            SaveMfrConfig(fileName);
        }
        #endregion

        #region Product List
        /// <summary>
        /// 加载产品配置
        /// </summary>
        public static void LoadProduct()
        {
            // Loads settings from the current manufacturing config directory and then from its
            // BoardFeature subdirectory into the one shared dictionary, so every getter reaches
            // both sets of files through the same lookup. It must run before the getters, which
            // read only what that dictionary already holds.
            LoadDirectory(ConfigDefine.ConfigPath_Current_Mfr, _MfrConfigs);
            // Path.Combine supplies the directory separator between the base path and
            // "BoardFeature", so the base needs no trailing separator.
            LoadDirectory(Path.Combine(ConfigDefine.ConfigPath_Current_Mfr, "BoardFeature"), _MfrConfigs);
        }
        #endregion

        #region 产品功能配置
        /// <summary>
        /// 产品功能配置
        /// </summary>
        public static ProductFeatureConfig GetProductFeatureConfig()
        {
            // Builds product-level options from the Customer file. Each key is optional: a missing
            // or unparseable one leaves the ProductFeatureConfig default, except the app list,
            // which is first set to every AppName and narrowed only when the stored list yields at
            // least one valid name.
            ProductFeatureConfig config = new ProductFeatureConfig();
            Setting cfg = null;
            // bool.TryParse accepts "True" or "False" in any case, matching what
            // SetProductFeatureConfig writes.
            cfg = GetSetting(ConfigFileName.Customer, "Product_IsSupportPressureTypeChange");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                    config.IsSupportPressureTypeChange = parsedValue;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_DefaultPressureType");
            if (cfg != null)
            {
                PressureType parsedValue;
                // Only Enum.TryParse is applied here, without the IsDefined check used for the
                // feature keys, so numeric text is accepted as whatever PressureType value it
                // parses to.
                if (Enum.TryParse(cfg.Value, out parsedValue))
                    config.DefaultPressureType = parsedValue;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_Language");
            if (cfg != null)
            {
                // An empty stored language is ignored and the default kept; any non-empty text is
                // taken verbatim, and it is not checked against Languages.
                if (!string.IsNullOrEmpty(cfg.Value))
                {
                    config.Language = cfg.Value;
                }
            }

            // IsCustomLanguage is parsed on its own; nothing in this method ties it to the
            // Language or Languages values.
            cfg = GetSetting(ConfigFileName.Customer, "Product_IsCustomLanguage");
            if (cfg != null)
            {
                bool parsedValue;
                if (bool.TryParse(cfg.Value, out parsedValue))
                    config.IsCustomLanguage = parsedValue;
            }

            cfg = GetSetting(ConfigFileName.Customer, "Product_Languages");
            if (cfg != null)
            {
                // For a non-empty value Split returns at least one element, so the count test
                // passes whenever the emptiness test does; "a,b" becomes ["a","b"], while "a,,b"
                // keeps an empty middle entry and "a, b" keeps " b" with its leading space,
                // because no split options or trimming are applied.
                if (!string.IsNullOrEmpty(cfg.Value) && cfg.Value.Split(',').ToList().Count>0)
                {
                    config.Languages = cfg.Value.Split(',').ToList();
                }
            }

            #region 诊断用户重要性
            cfg = GetSetting(ConfigFileName.Customer, "Product_ImportanceUsersDiagnosis");
            if (cfg != null)
            {
                if (!string.IsNullOrEmpty(cfg.Value) && cfg.Value.Split(',').ToList().Count > 0)
                {
                    // A fresh list replaces the default only when the stored text is non-empty,
                    // and entries that are not integers are skipped instead of failing the whole
                    // value: "3,x,5" gives [3,5].
                    config.ImportanceUsersDiagnosis = new List<int>();
                    foreach (var item in cfg.Value.Split(',').ToList())
                    {
                        int value;
                        if (int.TryParse(item, out value))
                            config.ImportanceUsersDiagnosis.Add(value);
                    }
                }
            }
            #endregion

            // Starting from every AppName value means a missing key, or a stored list in which
            // nothing parses, results in all apps.
            config.AppList = new List<AppName>();
            foreach (var app in System.Enum.GetValues<AppName>())
            {
                config.AppList.Add(app);
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_AppNameList");
            // The null-conditional chain makes the count test false instead of throwing when Value
            // is null. An empty string still splits into one empty element, which fails to parse
            // below, so the default list stays.
            if (cfg != null && cfg?.Value?.Split(",")?.ToList()?.Count > 0)
            {
                var appList = new List<AppName>();
                var value = cfg.Value;
                foreach (var item in value.Split(",").ToList())
                {
                    // Enum.TryParse here is case-sensitive and accepts both member names and
                    // numeric text; IsDefined then drops numbers that match no AppName member, so
                    // only real members enter the list.
                    if (Enum.TryParse(item, out AppName appName) && Enum.IsDefined(appName))
                    {
                        appList.Add(appName);
                    }
                }
                // A list in which every entry was rejected leaves the full default list in place
                // rather than producing an empty app list.
                if(appList.Count > 0)
                {
                    //从小到达排序
                    appList.Sort();
                    // Sort orders by the enum's underlying numeric values, not by name text, and
                    // duplicates in the stored text are kept: stored names whose values are 3, 1,
                    // 3 become 1, 3, 3.
                    config.AppList = appList;
                }
            }

            return config;
        }

        /// <summary>
        /// Writes the product feature keys into the Customer file and returns the SaveMfrConfig
        /// result, the only setter in this class that reports it. Languages,
        /// ImportanceUsersDiagnosis and AppList are joined with commas, so each must be non-null
        /// for string.Join, and any entry that itself contains a comma is split into several on the
        /// next read.
        /// </summary>
        public static bool SetProductFeatureConfig(ProductFeatureConfig config)
        {
            // The bool and the enum go through ToString, giving "True"/"False" and the member name
            // that the getter parses back.
            SetSetting(ConfigFileName.Customer, "Product_IsSupportPressureTypeChange", config.IsSupportPressureTypeChange.ToString());
            SetSetting(ConfigFileName.Customer, "Product_DefaultPressureType", config.DefaultPressureType.ToString());

            //诊断用户重要性设置
            SetSetting(ConfigFileName.Customer, "Product_Languages", string.Join<string>(',', config.Languages));
            // Joined with ',' to match the getter's Split(','), so [3,5] is written as "3,5"; an
            // empty list writes an empty string, which the getter skips, so the default comes back
            // instead of an empty list.
            SetSetting(ConfigFileName.Customer, "Product_ImportanceUsersDiagnosis", string.Join<int>(',', config.ImportanceUsersDiagnosis));
            // The getter ignores an empty language, so writing an empty Language reads back as the
            // default.
            SetSetting(ConfigFileName.Customer, "Product_Language", config.Language);
            SetSetting(ConfigFileName.Customer, "Product_IsCustomLanguage", config.IsCustomLanguage.ToString());
            // AppList values are written by member name, which the getter's Enum.TryParse reads
            // back; an empty list writes an empty string, which reads back as all apps.
            SetSetting(ConfigFileName.Customer, "Product_AppNameList", string.Join<AppName>(",", config.AppList));
            return SaveMfrConfig(ConfigFileName.Customer);
        }
        #endregion

        #region 仪器信息配置
        /// <summary>
        /// 仪器信息配置
        /// </summary>
        public static ProductInfoConfig GetProductInfoConfig()
        {
            // Copies eight text fields from the Customer file without any parsing: a present key
            // is assigned exactly as its Value holds, while a missing key leaves the
            // ProductInfoConfig default. The manufacture and ex-factory dates stay plain strings
            // here, unlike the authorization dates.
            ProductInfoConfig config = new ProductInfoConfig();
            Setting cfg = null;
            cfg = GetSetting(ConfigFileName.Customer, "Product_SN");
            if (cfg != null)
            {
                config.SN = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_Model");
            if (cfg != null)
            {
                config.Model = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_Tag");
            if (cfg != null)
            {
                config.Tag = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_Name");
            if (cfg != null)
            {
                config.Name = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_FactoryName");
            if (cfg != null)
            {
                config.FactoryName = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_BoardID");
            if (cfg != null)
            {
                config.BoardID = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_ManufactureDate");
            if (cfg != null)
            {
                config.ManufactureDate = cfg.Value;
            }
            cfg = GetSetting(ConfigFileName.Customer, "Product_ExfactoryDate");
            if (cfg != null)
            {
                config.ExfactoryDate = cfg.Value;
            }
            return config;
        }

        /// <summary>
        /// Stores the eight info strings in the Customer file, each with saveFlag false passed
        /// explicitly, which is the same as the parameter default, and then saves the file once;
        /// values are written as given, with no conversion.
        /// </summary>
        public static void SetProductInfoConfig(ProductInfoConfig config)
        {
            SetSetting(ConfigFileName.Customer, "Product_SN", config.SN, false);
            SetSetting(ConfigFileName.Customer, "Product_Model", config.Model, false);
            SetSetting(ConfigFileName.Customer, "Product_Tag", config.Tag, false);
            SetSetting(ConfigFileName.Customer, "Product_Name", config.Name, false);
            SetSetting(ConfigFileName.Customer, "Product_FactoryName", config.FactoryName, false);
            SetSetting(ConfigFileName.Customer, "Product_BoardID", config.BoardID, false);
            SetSetting(ConfigFileName.Customer, "Product_ManufactureDate", config.ManufactureDate, false);
            SetSetting(ConfigFileName.Customer, "Product_ExfactoryDate", config.ExfactoryDate, false);
            SaveMfrConfig(ConfigFileName.Customer);
        }

        #endregion

        #region 授权到期提前天数
        /// <summary>
        /// 授权文件，到期前到期提示设置
        /// </summary>
        /// <param name="config"></param>
        public static void SetAuthorizationExpirationConfig(AuthorizationExpirationConfig config)
        {
            // Writes the authorization expiry settings to the
            // Authorization_March_ExpirationDateToday file: the enable flag, the advance prompt,
            // five authorization flags, five current dates and five previous dates, then saves.
            // Dates use the fixed "yyyy-MM-dd" format, so only the date part is kept and a value
            // carrying a time of day reads back at midnight of the same day.
            ConfigFileName fileName = ConfigFileName.Authorization_March_ExpirationDateToday;
            SetSetting(fileName, "AuthorizationExpirationConfig_Enable", config.Enable.ToString());
            // int.ToString with no format inserts no group separators, so 1000 is written as
            // "1000", which the getter's int.TryParse accepts.
            SetSetting(fileName, "AuthorizationExpirationConfig_AdvancePrompt", config.AdvancePrompt.ToString());

            // The flags and dates for each index are separate keys, so one malformed value affects
            // only its own property when read back.
            SetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T0", config.IsAuthorized_T0.ToString());
            SetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T1", config.IsAuthorized_T1.ToString());
            SetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T2", config.IsAuthorized_T2.ToString());
            SetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T3", config.IsAuthorized_T3.ToString());
            SetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T4", config.IsAuthorized_T4.ToString());

            // In the custom format the dashes are literal characters, which fixes the field order
            // and separators instead of following the culture's own date pattern.
            SetSetting(fileName, "AuthorizationExpirationConfig_T0", config.T0.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T1", config.T1.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T2", config.T2.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T3", config.T3.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T4", config.T4.ToString("yyyy-MM-dd"));

            // The _Old dates are stored under their own keys in the same format, keeping each
            // current date and its previous value side by side.
            SetSetting(fileName, "AuthorizationExpirationConfig_T0_Old", config.T0_Old.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T1_Old", config.T1_Old.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T2_Old", config.T2_Old.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T3_Old", config.T3_Old.ToString("yyyy-MM-dd"));
            SetSetting(fileName, "AuthorizationExpirationConfig_T4_Old", config.T4_Old.ToString("yyyy-MM-dd"));

            // As in the other void setters, the save result is discarded.
            SaveMfrConfig(fileName);
        }

        /// <summary>
        /// 授权文件，到期前到期提示，得到相关可用天数
        /// </summary>
        /// <returns></returns>
        public static AuthorizationExpirationConfig GetAuthorizationExpirationConfig()
        {
            // Reads back the keys written by SetAuthorizationExpirationConfig with the same
            // skip-on-missing, assign-on-parse pattern; one out variable per type (b_value,
            // int_value, dt_value) is declared at its first use and reused for the later keys of
            // that type. A stored T2 that DateTime.TryParse rejects leaves T2 at the
            // AuthorizationExpirationConfig default while the other dates still load.
            AuthorizationExpirationConfig config = new AuthorizationExpirationConfig();
            Setting cfg = null;
            ConfigFileName fileName = ConfigFileName.Authorization_March_ExpirationDateToday;
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_Enable");
            if (cfg != null && bool.TryParse(cfg.Value, out bool b_value))
            {
                config.Enable = b_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_AdvancePrompt");
            // AdvancePrompt must be a whole number: "7" gives 7, while "7.5" keeps the default.
            if (cfg != null && int.TryParse(cfg.Value, out int int_value))
            {
                config.AdvancePrompt = int_value;
            }

            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T0");
            if (cfg != null && bool.TryParse(cfg.Value, out b_value))
            {
                config.IsAuthorized_T0 = b_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T1");
            if (cfg != null && bool.TryParse(cfg.Value, out b_value))
            {
                config.IsAuthorized_T1 = b_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T2");
            if (cfg != null && bool.TryParse(cfg.Value, out b_value))
            {
                config.IsAuthorized_T2 = b_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T3");
            if (cfg != null && bool.TryParse(cfg.Value, out b_value))
            {
                config.IsAuthorized_T3 = b_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_IsAuthorized_T4");
            if (cfg != null && bool.TryParse(cfg.Value, out b_value))
            {
                config.IsAuthorized_T4 = b_value;
            }

            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T0");
            // DateTime.TryParse uses the current culture; date-only text such as the setter writes
            // yields a midnight DateTime of unspecified kind.
            if (cfg != null && DateTime.TryParse(cfg.Value, out DateTime dt_value))
            {
                config.T0 = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T1");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T1 = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T2");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T2 = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T3");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T3 = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T4");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T4 = dt_value;
            }

            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T0_Old");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T0_Old = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T1_Old");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T1_Old = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T2_Old");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T2_Old = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T3_Old");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T3_Old = dt_value;
            }
            cfg = GetSetting(fileName, "AuthorizationExpirationConfig_T4_Old");
            if (cfg != null && DateTime.TryParse(cfg.Value, out dt_value))
            {
                config.T4_Old = dt_value;
            }

            return config;
        }
        #endregion

        #region 厂内鉴定设备配置
        /// <summary>
        /// 厂内鉴定设备配置
        /// </summary>
        /// <returns></returns>
        public static InstructionConfig GetInstructionConfig()
        {
            // Builds the instruction item list from the single "Items" key of the Instruction
            // file, parsed by InstructionConfig.ParaseItemsFromText, and guarantees that an item
            // named "SCPI" is present in the result.
            InstructionConfig config = new InstructionConfig();

            Setting cfg = null;
            // The whole item list lives in one setting value; an absent or empty value is skipped,
            // and the SCPI fallback below still applies.
            cfg = GetSetting(ConfigFileName.Instruction, "Items");
            if (cfg != null)
            {
                if (!string.IsNullOrEmpty(cfg.Value))
                {
                    // AddRange appends the parsed items to the Items list of the new object
                    // instead of replacing it.
                    config.Items.AddRange(InstructionConfig.ParaseItemsFromText(cfg.Value));
                }
            }

            // SCPI is inserted at index 0 only when missing; the name comparison is exact and
            // case-sensitive, so an item named "scpi" does not count and a separate SCPI entry is
            // added. An SCPI item already present stays at its own position: parsed [A, B] becomes
            // [SCPI, A, B], while [A, SCPI] is left unchanged.
            if(config.Items.Count == 0 || !config.Items.Exists(o=>o.Name == "SCPI"))
                config.Items.Insert(0, new InstructionConfigItem("SCPI", ""));

            return config;
        }

        /// <summary>
        /// 厂内鉴定设备配置
        /// </summary>
        public static void SetInstructionConfig(InstructionConfig insCfg)
        {
            var fileName = ConfigFileName.Instruction;
            // All items are flattened to one text value by InstructionConfig.GetText and stored
            // under "Items", the key GetInstructionConfig parses, then the file is saved. Because
            // the getter adds SCPI when missing, saving an object obtained from the getter also
            // stores that item unless the caller removed it.
            SetSetting(fileName, "Items", InstructionConfig.GetText(insCfg.Items));
            SaveMfrConfig(fileName);
        }
        #endregion

        #region 配置读写
        /// <summary>
        /// Every read in this class goes through here with _MfrConfigs, so the getters see
        /// manufacturing settings only; the file key is the enum member's name, so
        /// ConfigFileName.Customer becomes "Customer". Each getter treats a null result as a
        /// missing key.
        /// </summary>
        private static Setting GetSetting(ConfigFileName fileName, string keyName)
        {
            return ConfigManager.GetSetting(_MfrConfigs, fileName.ToString(), keyName);
        }

        /// <summary>
        /// Forwards to ConfigManager.SetSetting with the shared dictionary, the enum name as file
        /// key and a lazily built file path. saveFlag defaults to false, and every caller in this
        /// class leaves it false and follows up with an explicit SaveMfrConfig instead.
        /// </summary>
        private static void SetSetting(ConfigFileName fileName, string keyName, string value, bool saveFlag = false)
        {
            Dictionary<string, SettingCollections> configs = _MfrConfigs;
            // The path is wrapped in Lazy, so GetFilePath's directory work runs only if the callee
            // reads filePath.Value; each SetSetting call builds its own Lazy, so the path is
            // resolved at most once per call.
            Lazy<string> filePath = GetFilePath(fileName);
            ConfigManager.SetSetting(configs, fileName.ToString(), keyName, value, filePath, saveFlag);
        }

        /// <summary>
        /// Returns a Lazy that, on first evaluation, asks ConfigManager.GetFilePath for the file's
        /// path under ConfigDefine.ConfigPath_Current_Mfr. fileName is captured by the lambda, so
        /// the Lazy always resolves the same file, and the default Lazy mode computes the value
        /// only once even under concurrent access.
        /// </summary>
        private static Lazy<string> GetFilePath(ConfigFileName fileName)
        {
            Lazy<string> filePath = new Lazy<string>(() =>
            {
                // The directory is read inside the lambda, so its value is taken when the Lazy is
                // first evaluated, not when it is created.
                string directory = ConfigDefine.ConfigPath_Current_Mfr;
                string path = ConfigManager.GetFilePath(fileName, directory);
                return path;
            });
            return filePath;
        }

        /// <summary>
        /// Saves one file's collection from the shared dictionary, identified by its enum name, and
        /// returns ConfigManager.SaveConfig's result; among the setters, only
        /// SetProductFeatureConfig passes that result on to its caller.
        /// </summary>
        private static bool SaveMfrConfig(ConfigFileName fileName)
        {
            Dictionary<string, SettingCollections> configs = _MfrConfigs;
            return ConfigManager.SaveConfig(configs, fileName.ToString());
        }
        #endregion
    }
}
