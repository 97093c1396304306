/*
 * Holds one pressure switch test: its run settings, the measured setpoint data, the result figures
 * derived from them and the save details. It converts the test to JSON for the database and
 * exports it as CSV. CalculateResultData reduces the per-cycle switching values to setpoint error,
 * repeatability and differential gap, checking each against the run's accuracy or gap range.
 * Export reads a stored record, rebuilds the formatted strings and results through Init, then
 * writes a CSV file named from the save details. Init and the CSV writers need both RunInfo and
 * SaveInfo to be set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Configuration;
using IXVOTRA.DataCenter.Data.DB;
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using Obdalio.Business;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Obdalio.DotNetEx;
using static IXVOTRA.UI.ViewModels.PressureSwitchRunInfo;
using IXVOTRA.UI.Util;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力开关测试信息
    /// </summary>
    public class PressureSwitchTestInfo
    {
        /// <summary>
        /// Null until a run is configured; the run settings window assigns it in NextStep.
        /// </summary>
        public PressureSwitchRunInfo RunInfo { get; set; } = null;

        /// <summary>
        /// 测试数据
        /// </summary>
        public PressureSwitchTestData TestData { get; set; } = new PressureSwitchTestData();

        /// <summary>
        /// 测试结果数据
        /// </summary>
        [JsonIgnore]
        public PressureSwitchResultData ResultData { get; set; } = new PressureSwitchResultData();

        /// <summary>
        /// 额外信息
        /// </summary>
        public PressureSwitchSaveInfo SaveInfo { get; set; } = null;

        /// <summary>
        /// CSV文件夹
        /// </summary>
        private const string PRESSURE_SWITCH_TEST_CSV_FOLDER_NAME = "PressureSwitchTest";

        /// <summary>
        /// 计算结果数据
        /// </summary>
        public void CalculateResultData()
        {
            // Results are rebuilt from scratch on every call, so values from an earlier
            // calculation do not carry over.
            ResultData = new PressureSwitchResultData();

            // With no setpoint data the fresh, empty result is kept, without even a tolerance
            // string.
            if (TestData.SetpointDatas == null || TestData.SetpointDatas.Count == Commons.INT_Zero)
            {
                return;
            }

            // The tolerance is the accuracy's text prefixed with a plus-minus sign.
            ResultData.ToleranceStr = $"±{RunInfo.Accuracy}";

            int count = Commons.INT_Zero;
            double highSwitchingValueSum = Commons.DOUBLE_Zero;
            double lowSwitchingValueSum = Commons.DOUBLE_Zero;
            // Extremes start as NaN and are seeded from the first complete cycle rather than
            // compared against.
            double highSwitchingValueMax = double.NaN;
            double highSwitchingValueMin = double.NaN;
            double lowSwitchingValueMax = double.NaN;
            double lowSwitchingValueMin = double.NaN;
            foreach (PressureSwitchSetpointData data in TestData.SetpointDatas)
            {
                // A cycle missing either switching value is skipped as a whole, so sums, extremes
                // and count cover complete pairs only.
                if (!data.HighSwitchingValue.HasValue || !data.LowSwitchingValue.HasValue)
                {
                    continue;
                }

                var highSwitchingValue = data.HighSwitchingValue.Value;
                var lowSwitchingValue = data.LowSwitchingValue.Value;

                highSwitchingValueSum += highSwitchingValue;
                lowSwitchingValueSum += lowSwitchingValue;

                if (count == Commons.INT_Zero)
                {
                    highSwitchingValueMax = highSwitchingValue;
                    highSwitchingValueMin = highSwitchingValue;
                    lowSwitchingValueMax = lowSwitchingValue;
                    lowSwitchingValueMin = lowSwitchingValue;
                }
                else
                {
                    // Once the extremes are seeded, a value above the max cannot also be below the
                    // min, so the else branch loses nothing.
                    if (XMath.IsGreater(highSwitchingValue, highSwitchingValueMax))
                    {
                        highSwitchingValueMax = highSwitchingValue;
                    }
                    else if (XMath.IsLess(highSwitchingValue, highSwitchingValueMin))
                    {
                        highSwitchingValueMin = highSwitchingValue;
                    }

                    if (XMath.IsGreater(lowSwitchingValue, lowSwitchingValueMax))
                    {
                        lowSwitchingValueMax = lowSwitchingValue;
                    }
                    else if (XMath.IsLess(lowSwitchingValue, lowSwitchingValueMin))
                    {
                        lowSwitchingValueMin = lowSwitchingValue;
                    }
                }

                count++;
            }

            // No complete pair would leave every average and extreme undefined, so the result
            // stays empty apart from the tolerance.
            if (count == Commons.INT_Zero)
            {
                return;
            }

            double highSwitchingValueAvg = highSwitchingValueSum / count;
            double lowSwitchingValueAvg = lowSwitchingValueSum / count;
            // The setpoint is compared with the average for the configured action type. For
            // example, high values 10.2 and 10.4 average 10.3 and low values 9.0 and 9.2 average
            // 9.1, so a High action uses 10.3.
            double switchingValue = RunInfo.SwitchActionType == SwitchActionTypeByValue.High ? highSwitchingValueAvg : lowSwitchingValueAvg;

            //Setpoint error
            ResultData.SetpointError = switchingValue - RunInfo.GetSetpoint();
            // Errors are also given as a percentage of the range span. With setpoint 10 and span
            // 100, the 10.3 above gives an error of 0.3, or 0.3%.
            ResultData.SetpointErrorPercent = ResultData.SetpointError / RunInfo.GetRange().Span * 100;
            ResultData.SetpointErrorPercentStr = XConvert.ToString(ResultData.SetpointErrorPercent, 3, OptTrimRight.False) + "%";
            // Out of tolerance when the absolute error exceeds the accuracy converted to an
            // absolute value over the range.
            ResultData.SetpointErrorIsOutOfTolerance = XMath.IsGreater(Math.Abs(ResultData.SetpointError),
                ((TAccuracy)RunInfo.Accuracy).GetAccuracyAbsValue(RunInfo.GetRange()));

            //Repeatability error
            var highSwitchingValueMaxMinSpan = Math.Abs(highSwitchingValueMax - highSwitchingValueMin);
            var lowSwitchingValueMaxMinSpan = Math.Abs(lowSwitchingValueMax - lowSwitchingValueMin);
            // Repeatability is the wider of the high and low max-minus-min spreads. In the example
            // both spreads are 0.2, so it is 0.2, or 0.2% of a 100 span.
            ResultData.RepeatabilityError = Math.Max(highSwitchingValueMaxMinSpan, lowSwitchingValueMaxMinSpan);
            ResultData.RepeatabilityErrorPercent = ResultData.RepeatabilityError / RunInfo.GetRange().Span * 100;
            ResultData.RepeatabilityErrorPercentStr = XConvert.ToString(ResultData.RepeatabilityErrorPercent, 3, OptTrimRight.False) + "%";
            ResultData.RepeatabilityErrorIsOutOfTolerance = XMath.IsGreater(Math.Abs(ResultData.RepeatabilityError),
                ((TAccuracy)RunInfo.Accuracy).GetAccuracyAbsValue(RunInfo.GetRange()));

            //Differential Gap
            ResultData.DifferentialGap = highSwitchingValueAvg - lowSwitchingValueAvg;
            // The gap is the high average minus the low average, 1.2 in the example, formatted
            // with the test data's decimals.
            ResultData.DifferentialGapStr = XConvert.ToString(ResultData.DifferentialGap, TestData.Decimals, OptTrimRight.True);

            // Outside the allowed gap range, the error is the signed distance to the bound that
            // was crossed, and inside the range it is zero. With a range of 0.5 to 1.0, a gap of
            // 1.2 gives +0.2.
            if (XMath.IsLess(ResultData.DifferentialGap, RunInfo.GetDifferentialGapLower()))
            {
                ResultData.DifferentialGapIsOutOfTolerance = true;
                ResultData.DifferentialGapError = ResultData.DifferentialGap - RunInfo.GetDifferentialGapLower();
            }
            else if (XMath.IsGreater(ResultData.DifferentialGap, RunInfo.GetDifferentialGapUpper()))
            {
                ResultData.DifferentialGapIsOutOfTolerance = true;
                ResultData.DifferentialGapError = ResultData.DifferentialGap - RunInfo.GetDifferentialGapUpper();
            }
            else
            {
                ResultData.DifferentialGapIsOutOfTolerance = false;
                ResultData.DifferentialGapError = Commons.DOUBLE_Zero;
            }

            ResultData.DifferentialGapErrorStr = XConvert.ToString(ResultData.DifferentialGapError, TestData.Decimals, OptTrimRight.True);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // RunInfo is formatted first because TestData.Format takes it, and CalculateResultData
            // runs after both. SaveInfo must not be null here.
            RunInfo.Format();
            TestData.Format(RunInfo);
            CalculateResultData();
            SaveInfo.Format();
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="dbTestInfo"></param>
        /// <returns></returns>
        public static PressureSwitchTestInfo Parse(DBPressureSwitchTestInfo dbTestInfo)
        {
            try
            {
                // Content holds the whole object as JSON, and any deserialization error yields
                // null instead of an exception.
                var pressureSwitchTestInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<PressureSwitchTestInfo>(dbTestInfo.Content);
                return pressureSwitchTestInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 转换为数据库对象
        /// </summary>
        /// <returns></returns>
        public DBPressureSwitchTestInfo ConvertToDB()
        {
            try
            {
                var dbTestInfo = new DBPressureSwitchTestInfo();
                // Every call makes a new GUID, so converting the same test twice gives two records
                // with different IDs.
                dbTestInfo.ID = Guid.NewGuid().ToString();
                dbTestInfo.Content = Newtonsoft.Json.JsonConvert.SerializeObject(this);
                return dbTestInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="id"></param>
        /// <param name="destPath"></param>
        /// <returns></returns>
        public static bool Export(string id, string destPath)
        {
            // Returns false when the record is missing or its content cannot be parsed.
            DBPressureSwitchTestInfo dBData = DBPressureSwitchTestInfo.GetByID(id);
            if (dBData == null)
            {
                return false;
            }

            PressureSwitchTestInfo testInfo = PressureSwitchTestInfo.Parse(dBData);
            if (testInfo == null)
            {
                return false;
            }

            // Init rebuilds the formatted strings and the result data that GetCSVStr reads.
            testInfo.Init();

            return testInfo.SaveToCSVFile(destPath);
        }

        /// <summary>
        /// 保存为CSV文件
        /// </summary>
        /// <param name="destPath"></param>
        /// <returns></returns>
        private bool SaveToCSVFile(string destPath)
        {
            try
            {
                string csvStr = GetCSVStr();
                // Files go into a fixed subfolder of destPath, which is created when absent.
                string pressureSwitchTestFolderPath = System.IO.Path.Combine(destPath, PRESSURE_SWITCH_TEST_CSV_FOLDER_NAME);
                if (!System.IO.Directory.Exists(pressureSwitchTestFolderPath))
                {
                    System.IO.Directory.CreateDirectory(pressureSwitchTestFolderPath);
                }

                string csvPath = System.IO.Path.Combine(pressureSwitchTestFolderPath, GetCSVFileName());
                // An existing file with the same name is deleted and replaced.
                if (System.IO.File.Exists(csvPath))
                {
                    System.IO.File.Delete(csvPath);
                }

                // The UTF8Encoding flag from user settings decides whether a byte order mark is
                // written. Any IO error returns false.
                System.IO.File.WriteAllText(csvPath, csvStr, new UTF8Encoding(UserConfig.Instance.CSVWithBOM));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取CSV字符串，除了BOM
        /// </summary>
        /// <returns></returns>
        private string GetCSVStr()
        {
            // Rows are written in this order: save details, run settings, custom unit (only when
            // one is in use), results, a cycle header, then one row per cycle. Each row's first
            // field is appended with isLineFirst, so no separator precedes it.
            StringBuilder stringBuilder = new StringBuilder();

            LanguageResource lr = LanguageHelper.LanguageResource;
            Append(stringBuilder, lr["ConfigName"], true);
            Append(stringBuilder, SaveInfo.Name);
            Append(stringBuilder, lr["LAN_Operator"]);
            Append(stringBuilder, SaveInfo.Operator);
            Append(stringBuilder, lr["LAN_ProductInfo_Model"]);
            Append(stringBuilder, SaveInfo.Model);
            Append(stringBuilder, lr["LAN_ProductInfo_SN"]);
            Append(stringBuilder, SaveInfo.SN);
            Append(stringBuilder, lr["LAN_EnvironmentTemperature"]);
            Append(stringBuilder, SaveInfo.TemperatureStr_WithUnit);
            Append(stringBuilder, lr["LAN_EnvironmentHumidity"]);
            Append(stringBuilder, SaveInfo.HumidityStr_WithUnit);
            Append(stringBuilder, lr["LAN_Remark"]);
            Append(stringBuilder, SaveInfo.Remark);
            AppendLineBreak(stringBuilder);

            Append(stringBuilder, lr["LAN_InstrumentRange"], true);
            Append(stringBuilder, RunInfo.RangeStr);
            Append(stringBuilder, lr["LAN_PressureType"]);
            Append(stringBuilder, ApplicationLanguageHelper.GetPTypeLanguage(RunInfo.PType));
            Append(stringBuilder, lr["LAN_SwitchCategory"]);
            Append(stringBuilder, RunInfo.GetSwitchCategoryLanguage());
            Append(stringBuilder, lr["LAN_SwitchActionType"]);
            Append(stringBuilder, RunInfo.GetSwitchActionTypeLanguage());
            Append(stringBuilder, lr["LAN_SetPoint"]);
            Append(stringBuilder, RunInfo.SetpointStr_WithUnit);
            Append(stringBuilder, lr["LAN_DifferentialGapRange"]);
            Append(stringBuilder, RunInfo.DifferentialGapRangeStr);
            Append(stringBuilder, lr["LAN_Accuracy"]);
            Append(stringBuilder, RunInfo.Accuracy.ToString());
            Append(stringBuilder, lr["LAN_CycleCount"]);
            Append(stringBuilder, RunInfo.CycleCount.ToString());
            AppendLineBreak(stringBuilder);

            if (RunInfo.IsCustomUnit())
            {
                Append(stringBuilder, lr["LAN_CustomUnit"], true);
                Append(stringBuilder, RunInfo.CustomUnit.Name);
                Append(stringBuilder, lr["LAN_BaseUnit"]);
                Append(stringBuilder, RunInfo.CustomUnit.RefUnitName);
                Append(stringBuilder, lr["LAN_Coefficient"]);
                Append(stringBuilder, XConvert.ToString(RunInfo.CustomUnit.Factor, 15, OptTrimRight.False));
                AppendLineBreak(stringBuilder);
            }

            Append(stringBuilder, lr["LAN_SetpointError"], true);
            Append(stringBuilder, ResultData.SetpointErrorPercentStr);
            Append(stringBuilder, lr["LAN_RepeatabilityError"]);
            Append(stringBuilder, ResultData.RepeatabilityErrorPercentStr);
            Append(stringBuilder, lr["LAN_DifferentialGap"]);
            Append(stringBuilder, ResultData.DifferentialGapStr);
            Append(stringBuilder, lr["LAN_DifferentialGapError"]);
            Append(stringBuilder, ResultData.DifferentialGapErrorStr);
            AppendLineBreak(stringBuilder);

            Append(stringBuilder, lr["LAN_Cycle"], true);
            // The header names the set and reset columns for the configured action type, matching
            // the values written for each cycle.
            if (RunInfo.SwitchActionType == SwitchActionTypeByValue.High)
            {
                Append(stringBuilder, lr["LAN_HighSwitchingSetValueText"]);
                Append(stringBuilder, lr["LAN_HighSwitchingResetValueText"]);
            }
            else
            {
                Append(stringBuilder, lr["LAN_LowSwitchingSetValueText"]);
                Append(stringBuilder, lr["LAN_LowSwitchingResetValueText"]);
            }
            AppendLineBreak(stringBuilder);

            // Writes one row for every setpoint entry, including entries that CalculateResultData
            // skipped for lacking a switching value.
            foreach (var testData in TestData.SetpointDatas)
            {
                Append(stringBuilder, testData.CycleNumber.ToString(), true);
                Append(stringBuilder, testData.SetValueStr);
                Append(stringBuilder, testData.ResetValueStr);
                AppendLineBreak(stringBuilder);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <returns></returns>
        private string GetCSVFileName()
        {
            // The file name joins the save name, the operator and the execution time formatted for
            // a file name.
            var dtStr = DateTimeHelper.Format_Local_FileName(SaveInfo.ExecuteDateTime);
            return $"{SaveInfo.Name}_{SaveInfo.Operator}_{dtStr}.csv";
        }

        /// <summary>
        /// 添加一个数据，数据后自动增加分隔符
        /// </summary>
        /// <param name="stringBuilder"></param>
        /// <param name="data"></param>
        /// <param name="isLineFirst"></param>
        private void Append(StringBuilder stringBuilder, string data, bool isLineFirst = false)
        {
            // A separator comes before each field except the first in a row, so rows never end
            // with a trailing separator.
            if (isLineFirst == false)
            {
                //如果不是行首，添加数据分隔符
                stringBuilder.Append(UserConfig.Instance.CSVListSeparator);
            }

            stringBuilder.Append(data);
        }

        /// <summary>
        /// 添加行分隔符
        /// </summary>
        /// <param name="stringBuilder"></param>
        private void AppendLineBreak(StringBuilder stringBuilder)
        {
            // The line break text also comes from user settings.
            stringBuilder.Append(UserConfig.Instance.CSVLineBreak);
        }

    }
}
