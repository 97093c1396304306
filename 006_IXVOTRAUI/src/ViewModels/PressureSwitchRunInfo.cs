/*
 * Holds the settings of one pressure switch test run and saves the last-used run as JSON in the
 * user configuration. Range, setpoint and differential gap are kept as the text the user typed.
 * They are parsed to doubles only when asked for, and text that cannot be read gives NaN. The
 * display strings are not stored, so Format must run after LoadFromLast, after Clone, or after any
 * unit or value change before those strings are shown. Every display string ends with the same
 * unit name from GetUnitName.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.DataCenter.Data.DB;
using Newtonsoft.Json;
using Obdalio.Business;
using Obdalio.Core;
using Obdalio.Core.Switch;
using System.Globalization;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 开关动作类型：按压力值，高端（升压）或低端（降压）动作
    /// </summary>
    public enum SwitchActionTypeByValue
    {
        High,
        Low,
    }

    /// <summary>
    /// 压力开关测试方案，以 JSON 保存；标记 JsonIgnore 的是由 Format 重建的显示文本。
    /// 数值以用户输入的文本保存，用时再解析。
    /// </summary>
    public class PressureSwitchRunInfo : ObservableObject
    {
        /// <summary>
        /// LoadFromLast and SaveToLast both use this configuration key. Changing it leaves a plan
        /// saved earlier unreachable.
        /// </summary>
        private const string RUN_INFO_LAST_KEY = "PressureSwitchRunInfoLast";

        private PressureType _PType = PressureType.Gauge;
        public PressureType PType
        {
            get => _PType;
            set => SetProperty(ref _PType, value);
        }

        /// <summary>
        /// A negative id marks a custom unit, whose name comes from CustomUnit instead of the unit
        /// table.
        /// </summary>
        public int UnitId { get; set; } = PressureUnit.kPa.Id;
        /// <summary>
        /// This is read only when UnitId is negative. If it is null there, the unit name is empty.
        /// </summary>
        public ApplicationCustomUnit CustomUnit { get; set; } = null;

        [JsonIgnore]
        public string UnitStr
        {
            get => _UnitStr;
            set => SetProperty(ref _UnitStr, value);
        }
        private string _UnitStr = string.Empty;

        /// <summary>
        /// Storing the typed text keeps the user's own spelling, such as "100.0", in RangeStr.
        /// GetLRV and GetURV parse it when a number is needed.
        /// </summary>
        public string LRVStr { get; set; } = "0";
        public string URVStr { get; set; } = "100";

        [JsonIgnore]
        public string RangeStr
        {
            get => _RangeStr;
            set => SetProperty(ref _RangeStr, value);
        }
        private string _RangeStr = string.Empty;

        public string SetpointStr { get; set; } = "50";

        [JsonIgnore]
        public string SetpointStr_WithUnit
        {
            get => _SetpointStr_WithUnit;
            set => SetProperty(ref _SetpointStr_WithUnit, value);
        }
        private string _SetpointStr_WithUnit = string.Empty;

        public string DifferentialGapLowerStr { get; set; } = "0";
        public string DifferentialGapUpperStr { get; set; } = "10";

        [JsonIgnore]
        public string DifferentialGapRangeStr
        {
            get => _DifferentialGapRangeStr;
            set => SetProperty(ref _DifferentialGapRangeStr, value);
        }
        private string _DifferentialGapRangeStr = string.Empty;

        /// <summary>
        /// Accuracy as a fraction of the span: 0.0025 is ±0.25 %FS.
        /// </summary>
        public double AccuracyValue { get; set; } = 0.005;

        /// <summary>
        /// The value is rebuilt on every read and the property has no setter, so changing
        /// AccuracyValue does not notify bindings. FormatAccuracy raises that notification.
        /// </summary>
        [JsonIgnore]
        public TSingleAccuracy Accuracy => new TSingleAccuracy(AccuracyValue);

        private SwitchCategory _SwitchCategory = SwitchCategory.Switch;
        public SwitchCategory SwitchCategory
        {
            get => _SwitchCategory;
            set => SetProperty(ref _SwitchCategory, value);
        }

        private SwitchActionTypeByValue _SwitchActionType = SwitchActionTypeByValue.High;
        public SwitchActionTypeByValue SwitchActionType
        {
            get => _SwitchActionType;
            set => SetProperty(ref _SwitchActionType, value);
        }

        /// <summary>
        /// The default run has three cycles. PressureSwitchTestData holds one row per planned
        /// cycle.
        /// </summary>
        private ushort _CycleCount = 3;
        public ushort CycleCount
        {
            get => _CycleCount;
            set => SetProperty(ref _CycleCount, value);
        }

        /// <summary>
        /// A shallow copy: CustomUnit is shared with the source, and display strings are left for
        /// Format.
        /// </summary>
        public PressureSwitchRunInfo Clone()
        {
            return new PressureSwitchRunInfo
            {
                PType = PType,
                UnitId = UnitId,
                CustomUnit = CustomUnit,
                LRVStr = LRVStr,
                URVStr = URVStr,
                SetpointStr = SetpointStr,
                DifferentialGapLowerStr = DifferentialGapLowerStr,
                DifferentialGapUpperStr = DifferentialGapUpperStr,
                AccuracyValue = AccuracyValue,
                SwitchCategory = SwitchCategory,
                SwitchActionType = SwitchActionType,
                CycleCount = CycleCount,
            };
        }

        public Unit GetUnit()
        {
            return Units.GetUnitById(UnitId);
        }

        public bool IsCustomUnit()
        {
            return UnitId < 0;
        }

        public string GetUnitName()
        {
            if (IsCustomUnit())
            {
                // A custom id with no CustomUnit attached gives an empty name rather than
                // throwing.
                return CustomUnit?.Name ?? string.Empty;
            }
            return GetUnit()?.Name ?? string.Empty;
        }

        /// <summary>
        /// These getters parse on every call. Unreadable text gives NaN, which passes into any
        /// arithmetic that uses it.
        /// </summary>
        public double GetLRV() => Parse(LRVStr);

        public double GetURV() => Parse(URVStr);

        public double GetSetpoint() => Parse(SetpointStr);

        public double GetDifferentialGapLower() => Parse(DifferentialGapLowerStr);

        public double GetDifferentialGapUpper() => Parse(DifferentialGapUpperStr);

        /// <summary>
        /// The instrument range in the run unit; its decimals follow from 6 significant digits.
        /// </summary>
        public TRange GetRange()
        {
            // RangeStr is passed as it stands, so it is empty until FormatRangeStr or Format has
            // run.
            return new TRange(RangeStr, GetUnit(), GetLRV(), GetURV(), 6);
        }

        public string GetSwitchCategoryLanguage()
        {
            // A new converter is created on each call, and the text follows the current culture at
            // the time of the call.
            return (string)new SwitchCategoryToLanguageConverter().Convert(SwitchCategory, typeof(string), null, CultureInfo.CurrentCulture);
        }

        public string GetSwitchActionTypeLanguage()
        {
            return (string)new SwitchActionTypeToLanguageConverter().Convert(SwitchActionType, typeof(string), null, CultureInfo.CurrentCulture);
        }

        public void FormatUnitStr()
        {
            UnitStr = GetUnitName();
        }

        public void FormatRangeStr()
        {
            // Example: LRVStr "0", URVStr "100" and unit kPa give "0~100 kPa".
            RangeStr = $"{LRVStr}~{URVStr} {GetUnitName()}";
        }

        public void FormatSetpointStr_WithUnit()
        {
            SetpointStr_WithUnit = SetpointStr + " " + GetUnitName();
        }

        public void FormatDifferentialGapRangeStr()
        {
            DifferentialGapRangeStr = $"{DifferentialGapLowerStr}~{DifferentialGapUpperStr} {GetUnitName()}";
        }

        public void FormatAccuracy()
        {
            // Accuracy has no backing field, so this notification is the only way bindings learn
            // that AccuracyValue changed.
            OnPropertyChanged(nameof(Accuracy));
        }

        /// <summary>
        /// Each step reads GetUnitName independently, so the order does not matter. Format is the
        /// one call that fills every display string after loading or cloning.
        /// </summary>
        public void Format()
        {
            FormatUnitStr();
            FormatRangeStr();
            FormatSetpointStr_WithUnit();
            FormatDifferentialGapRangeStr();
            FormatAccuracy();
        }

        public static PressureSwitchRunInfo LoadFromLast()
        {
            // If nothing is stored under the key, or the stored value comes back null, a run with
            // default values is returned.
            return DBUserConfig.GetByKey_Json<PressureSwitchRunInfo>(RUN_INFO_LAST_KEY) ?? new PressureSwitchRunInfo();
        }

        public bool SaveToLast()
        {
            // The JsonIgnore display strings are not written. The result is the configuration
            // store's success flag.
            return DBUserConfig.UpdateOrInsert_Json(RUN_INFO_LAST_KEY, this);
        }

        /// <summary>
        /// Uses the current culture, like the keyboards that produce the text; unreadable text is NaN.
        /// </summary>
        private static double Parse(string text)
        {
            // double.TryParse uses the current culture here. Empty or non-numeric text, for
            // example "abc", becomes NaN instead of throwing.
            return double.TryParse(text, out var result) ? result : double.NaN;
        }
    }
}
