/*
 * Holds the measured and descriptive data of a pressure switch test. Each cycle row keeps its high
 * and low switching values as numbers. When formatted, a row turns them into set and reset text
 * according to the run's action type, using the decimal count held by the test data. The result
 * data is filled elsewhere and holds plain values with no change notification. The save info
 * carries the record's name, operator, device and ambient conditions, and the last values entered
 * are stored in the user configuration.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.DataCenter.Data.DB;
using Newtonsoft.Json;
using Obdalio.Core;
using Obdalio.DotNetEx;
using System;
using System.Collections.ObjectModel;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The switching values found in one test cycle. The set value is the one on the side the
    /// switch acts on (SwitchActionType), the reset value the one on the other side.
    /// </summary>
    public class PressureSwitchSetpointData : ObservableObject
    {
        public ushort CycleNumber { get; set; }

        /// <summary>
        /// Both values are null until that side has been measured. A null value formats as an empty
        /// string.
        /// </summary>
        public double? HighSwitchingValue { get; set; }

        public double? LowSwitchingValue { get; set; }

        [JsonIgnore]
        public string SetValueStr
        {
            get => _SetValueStr;
            set => SetProperty(ref _SetValueStr, value);
        }
        private string _SetValueStr = string.Empty;

        [JsonIgnore]
        public string ResetValueStr
        {
            get => _ResetValueStr;
            set => SetProperty(ref _ResetValueStr, value);
        }
        private string _ResetValueStr = string.Empty;

        /// <summary>
        /// With action type High, the high value is the set value. Otherwise it is the reset value.
        /// Example: action Low and a high value of 105.2 fill ResetValueStr.
        /// </summary>
        public void FormatHighSwitchingValue(PressureSwitchRunInfo runInfo, PressureSwitchTestData testData)
        {
            string str = FormatValue(HighSwitchingValue, testData);
            if (runInfo.SwitchActionType == SwitchActionTypeByValue.High)
                SetValueStr = str;
            else
                ResetValueStr = str;
        }

        public void FormatLowSwitchingValue(PressureSwitchRunInfo runInfo, PressureSwitchTestData testData)
        {
            string str = FormatValue(LowSwitchingValue, testData);
            if (runInfo.SwitchActionType == SwitchActionTypeByValue.Low)
                SetValueStr = str;
            else
                ResetValueStr = str;
        }

        /// <summary>
        /// For either action type, the two calls write different strings, so together they fill
        /// both SetValueStr and ResetValueStr.
        /// </summary>
        public void Format(PressureSwitchRunInfo runInfo, PressureSwitchTestData testData)
        {
            FormatHighSwitchingValue(runInfo, testData);
            FormatLowSwitchingValue(runInfo, testData);
        }

        private static string FormatValue(double? value, PressureSwitchTestData testData)
        {
            // Every row takes its decimal count from the shared testData, so all cycles show the
            // same number of decimals.
            return value.HasValue ? XConvert.ToString(value.Value, testData.Decimals, OptTrimRight.False) : string.Empty;
        }
    }

    /// <summary>
    /// One row per planned cycle; ChartImage and Decimals are stored with the record.
    /// </summary>
    public class PressureSwitchTestData : ObservableObject
    {
        /// <summary>
        /// Bindings hold this instance. Reset clears it in place, and the setter raises no
        /// notification, so assigning a new collection would not reach the view.
        /// </summary>
        public ObservableCollection<PressureSwitchSetpointData> SetpointDatas { get; set; } = new ObservableCollection<PressureSwitchSetpointData>();

        /// <summary>
        /// The chart image is stored as bytes with the record and is null after Reset.
        /// </summary>
        public byte[] ChartImage { get; set; } = null;

        public int Decimals { get; set; } = 0;

        /// <summary>
        /// Decimals goes back to zero; the run raises it again from the values it receives.
        /// </summary>
        public void Reset()
        {
            // Clearing instead of replacing keeps the bound collection instance.
            SetpointDatas.Clear();
            ChartImage = null;
            Decimals = 0;
        }

        public void FormatSetpointData(PressureSwitchRunInfo runInfo)
        {
            // Each row reads this.Decimals, so Decimals should hold its final value before the
            // rows are formatted.
            foreach (var data in SetpointDatas)
            {
                data.Format(runInfo, this);
            }
        }

        public void Format(PressureSwitchRunInfo runInfo)
        {
            FormatSetpointData(runInfo);
        }
    }

    /// <summary>
    /// Results computed from the cycles (PressureSwitchTestInfo.CalculateResultData); not stored.
    /// </summary>
    public class PressureSwitchResultData
    {
        /// <summary>
        /// These are plain properties with no change notification. The view sees new values only
        /// when the object is bound again.
        /// </summary>
        public string ToleranceStr { get; set; } = string.Empty;

        public double SetpointError { get; set; }
        public double SetpointErrorPercent { get; set; }
        public string SetpointErrorPercentStr { get; set; } = string.Empty;
        public bool SetpointErrorIsOutOfTolerance { get; set; }

        public double RepeatabilityError { get; set; }
        public double RepeatabilityErrorPercent { get; set; }
        public string RepeatabilityErrorPercentStr { get; set; } = string.Empty;
        public bool RepeatabilityErrorIsOutOfTolerance { get; set; }

        public double DifferentialGap { get; set; }
        public string DifferentialGapStr { get; set; } = string.Empty;
        public bool DifferentialGapIsOutOfTolerance { get; set; }
        public double DifferentialGapError { get; set; }
        public string DifferentialGapErrorStr { get; set; } = string.Empty;
    }

    /// <summary>
    /// Holds the descriptive data saved with a test record. The last values entered are kept under
    /// their own configuration key.
    /// </summary>
    public class PressureSwitchSaveInfo : ObservableObject
    {
        private const string SAVE_INFO_LAST_KEY = "PressureSwitchSaveInfoLast";

        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }
        private string _Name = string.Empty;

        public string Operator
        {
            get => _Operator;
            set => SetProperty(ref _Operator, value);
        }
        private string _Operator = string.Empty;

        /// <summary>
        /// The value is UTC and is set when the object is constructed. Clone does not copy it, so a
        /// clone carries its own creation time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; } = DateTime.UtcNow;

        public string Model
        {
            get => _Model;
            set => SetProperty(ref _Model, value);
        }
        private string _Model = string.Empty;

        public string SN
        {
            get => _SN;
            set => SetProperty(ref _SN, value);
        }
        private string _SN = string.Empty;

        public double Temperature { get; set; } = 20;
        /// <summary>
        /// Temperature is stored in the unit with this id. Only the unit's name is shown beside it,
        /// and the value is not converted.
        /// </summary>
        public int TemperatureUnitId { get; set; } = TemperatureUnit.C.Id;

        [JsonIgnore]
        public string TemperatureStr_WithUnit
        {
            get => _TemperatureStr_WithUnit;
            set => SetProperty(ref _TemperatureStr_WithUnit, value);
        }
        private string _TemperatureStr_WithUnit = string.Empty;

        public double Humidity { get; set; } = 45;

        [JsonIgnore]
        public string HumidityStr_WithUnit
        {
            get => _HumidityStr_WithUnit;
            set => SetProperty(ref _HumidityStr_WithUnit, value);
        }
        private string _HumidityStr_WithUnit = string.Empty;

        public string Remark
        {
            get => _Remark;
            set => SetProperty(ref _Remark, value);
        }
        private string _Remark = string.Empty;

        /// <summary>
        /// ExecuteDateTime and the display strings are not copied. Call Format on the clone before
        /// showing it.
        /// </summary>
        public PressureSwitchSaveInfo Clone()
        {
            return new PressureSwitchSaveInfo
            {
                Name = Name,
                Operator = Operator,
                Model = Model,
                SN = SN,
                Temperature = Temperature,
                TemperatureUnitId = TemperatureUnitId,
                Humidity = Humidity,
                Remark = Remark,
            };
        }

        /// <summary>
        /// Temperature and humidity always use two decimals.
        /// </summary>
        public string GetTemperatureStr()
        {
            return XConvert.ToString(Temperature, 2, OptTrimRight.False);
        }

        public string GetTemperatureUnitName()
        {
            // An unknown unit id gives an empty unit name.
            return Units.GetUnitById(TemperatureUnitId)?.Name ?? string.Empty;
        }

        public void FormatTemperatureStr_WithUnit()
        {
            TemperatureStr_WithUnit = GetTemperatureStr() + " " + GetTemperatureUnitName();
        }

        public string GetHumidityStr()
        {
            return XConvert.ToString(Humidity, 2, OptTrimRight.False);
        }

        public void FormatHumidityStr_WithUnit()
        {
            // Humidity has no stored unit id and always shows the RH unit name.
            HumidityStr_WithUnit = GetHumidityStr() + " " + HumidityUnit.RH.Name;
        }

        /// <summary>
        /// The display strings are JsonIgnore, so this must run after LoadFromLast for them to be
        /// filled.
        /// </summary>
        public void Format()
        {
            FormatTemperatureStr_WithUnit();
            FormatHumidityStr_WithUnit();
        }

        public static PressureSwitchSaveInfo LoadFromLast()
        {
            // If nothing is stored, a fresh instance with the defaults (20, Celsius, 45) is
            // returned.
            return DBUserConfig.GetByKey_Json<PressureSwitchSaveInfo>(SAVE_INFO_LAST_KEY) ?? new PressureSwitchSaveInfo();
        }

        public bool SaveToLast()
        {
            return DBUserConfig.UpdateOrInsert_Json(SAVE_INFO_LAST_KEY, this);
        }
    }
}
