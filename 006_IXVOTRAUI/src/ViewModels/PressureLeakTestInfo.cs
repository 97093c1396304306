/*
 * View-model data for one pressure leak test. Run settings, save metadata and measured results are
 * separate observable classes that PressureLeakTestInfo holds together, stores as one JSON blob
 * and can export to CSV. Raw values such as doubles, TimeSpans and unit ids are serialized, while
 * the bindable display strings are JsonIgnore'd and rebuilt by each class's Format methods, so
 * Init must run after loading before those strings are read. During a run, InitPressure seeds the
 * tracked points, SetEndPressure updates them per reading, and CalculateData derives leakage and
 * rate from the start and end points.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter.Data.DB;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SkiaSharp;
using IXVOTRA.UI.Util;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// One tracked sample. Value and DateTime are persisted; ValueStr and DateTimeStr are display
    /// copies that stay empty until Format runs.
    /// </summary>
    public class PressureLeakPointData : ObservableObject
    {
        [JsonIgnore]
        public string ValueStr
        {
            get => _ValueStr;
            set => SetProperty(ref _ValueStr, value);
        }
        private string _ValueStr = string.Empty;
        /// <summary>
        /// Stays NaN until InitPressure or SetEndPressure assigns a reading.
        /// </summary>
        public double Value { get; set; } = double.NaN;
        public DateTime DateTime { get; set; }
        [JsonIgnore]
        public string DateTimeStr
        {
            get => _DateTimeStr;
            set => SetProperty(ref _DateTimeStr, value);
        }
        private string _DateTimeStr = string.Empty;

        /// <summary>
        /// The decimal count comes from the owning test data, so every point of one test is
        /// formatted alike; reformat after Decimals changes.
        /// </summary>
        public void FormatValueStr(PressureLeakTestData testData)
        {
            ValueStr = Value.ToString(testData.Decimals, true);
        }

        public void FormatDateTimeStr()
        {
            DateTimeStr = DateTimeHelper.Format_Local(DateTime);
        }

        public void Format(PressureLeakTestData testData)
        {
            FormatValueStr(testData);
            FormatDateTimeStr();
        }
    }

    /// <summary>
    /// Has no members; CalculateResultData only swaps in a fresh instance.
    /// </summary>
    public class PressureLeakResultData : ObservableObject
    {
    }

    /// <summary>
    /// Settings chosen before a run: pressure type, unit, target pressure and the wait and test
    /// durations. LoadFromLast and SaveToLast keep the last-used copy in the user config table.
    /// </summary>
    public class PressureLeakRunInfo : ObservableObject
    {
        /// <summary>
        /// Not serialized, so an instance loaded from JSON has no callback until one is assigned.
        /// </summary>
        [JsonIgnore]
        public Action<PressureType> PTypeChangeHandle { get; set; }
        private PressureType _PType = PressureType.Absolute;
        public PressureType PType
        {
            get => _PType;
            // Raises no PropertyChanged; only the callback is told, and it fires on every
            // assignment, even when the value is unchanged.
            set
            {
                _PType = value;
                PTypeChangeHandle?.Invoke(value);
            }
        }

        /// <summary>
        /// A negative id marks a custom unit, whose name then comes from CustomUnit instead of the
        /// Units table.
        /// </summary>
        public int UnitId { get; set; } = PressureUnit.kPa.Id;
        public ApplicationCustomUnit CustomUnit { get; set; } = null;

        [JsonIgnore]
        public string UnitStr
        {
            get => _UnitStr;
            set => SetProperty(ref _UnitStr, value);
        }
        private string _UnitStr = string.Empty;

        public string TestPressureValueStr
        {
            get => _TestPressureValueStr;
            set => SetProperty(ref _TestPressureValueStr, value);
        }
        /// <summary>
        /// Kept as the text the user entered, so it is saved and shown as typed;
        /// GetTestPressureValue parses it when a number is needed.
        /// </summary>
        private string _TestPressureValueStr = "50";
        [JsonIgnore]
        public string TestPressureValueStr_WithUnit
        {
            get => _TestPressureValueStr_WithUnit;
            set => SetProperty(ref _TestPressureValueStr_WithUnit, value);
        }
        private string _TestPressureValueStr_WithUnit = string.Empty;
        public TimeSpan WaitTimeSpan { get; set; } = TimeSpan.FromSeconds(10);
        [JsonIgnore]
        public string WaitTimeSpanStr
        {
            get => _WaitTimeSpanStr;
            set => SetProperty(ref _WaitTimeSpanStr, value);
        }
        private string _WaitTimeSpanStr = string.Empty;
        public TimeSpan TestTimeSpan { get; set; } = TimeSpan.FromSeconds(60);
        [JsonIgnore]
        public string TestTimeSpanStr
        {
            get => _TestTimeSpanStr;
            set => SetProperty(ref _TestTimeSpanStr, value);
        }

        private string _TestTimeSpanStr = string.Empty;

        /// <summary>
        /// The initializer assigns PType before PTypeChangeHandle, so building the clone does not
        /// invoke the callback. CustomUnit is shared by reference, and the display strings stay
        /// empty until Format runs on the clone.
        /// </summary>
        public PressureLeakRunInfo Clone()
        {
            PressureLeakRunInfo runInfo = new PressureLeakRunInfo
            {
                PType = PType,

                UnitId = UnitId,
                CustomUnit = CustomUnit,

                TestPressureValueStr = TestPressureValueStr,
                WaitTimeSpan = WaitTimeSpan,
                TestTimeSpan = TestTimeSpan,

                PTypeChangeHandle = PTypeChangeHandle,
            };

            return runInfo;
        }

        public Unit GetUnit()
        {
            Unit unit = Units.GetUnitById(UnitId);
            return unit;
        }

        public void FormatUnitStr()
        {
            UnitStr = GetUnitName();
        }

        /// <summary>
        /// Custom units use CustomUnit.Name, others look UnitId up in Units. A missing custom unit
        /// or an unknown id yields an empty string, never null.
        /// </summary>
        public string GetUnitName()
        {
            if (IsCustomUnit())
            {
                if (CustomUnit != null)
                {
                    return CustomUnit.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                Unit unit = Units.GetUnitById(UnitId);

                if (unit != null)
                {
                    return unit.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public bool IsCustomUnit()
        {
            return UnitId < 0;
        }

        /// <summary>
        /// No format provider is passed, so parsing follows the current culture; text that does not
        /// parse gives NaN instead of throwing.
        /// </summary>
        public double GetTestPressureValue()
        {
            if (double.TryParse(TestPressureValueStr, out var result))
            {
                return result;
            }
            else
                return double.NaN;
        }

        /// <summary>
        /// Joins the raw text and the unit name with one space, e.g. "50" plus the name of the
        /// selected unit.
        /// </summary>
        public void FormatTestPressureValueStr_WithUnit()
        {
            TestPressureValueStr_WithUnit = TestPressureValueStr + " " + GetUnitName();
        }

        /// <summary>
        /// TimeSpan's default format, e.g. the 10 s default becomes "00:00:10".
        /// </summary>
        public void FormatWaitTimeSpanStr()
        {
            WaitTimeSpanStr = WaitTimeSpan.ToString();
        }

        public void FormatTestTimeSpanStr()
        {
            TestTimeSpanStr = TestTimeSpan.ToString();
        }

        /// <summary>
        /// UnitStr must be current before TestData.CalculateData builds the leak-rate text from it.
        /// </summary>
        public void Format()
        {
            FormatUnitStr();

            FormatTestPressureValueStr_WithUnit();
            FormatWaitTimeSpanStr();
            FormatTestTimeSpanStr();
        }

        /// <summary>
        /// When nothing is stored under the key, the defaults are returned: absolute pressure, kPa,
        /// "50", a 10 s wait and a 60 s test.
        /// </summary>
        public static PressureLeakRunInfo LoadFromLast()
        {
            PressureLeakRunInfo runInfo = DBUserConfig.GetByKey_Json<PressureLeakRunInfo>("PressureLeakRunInfoLast");

            if (runInfo == null)
            {
                runInfo = new PressureLeakRunInfo();
            }

            return runInfo;
        }

        /// <summary>
        /// Overwrites or inserts the record under the same key; JsonIgnore'd strings and the
        /// callback are not stored.
        /// </summary>
        public bool SaveToLast()
        {
            return DBUserConfig.UpdateOrInsert_Json("PressureLeakRunInfoLast", this);
        }
    }

    /// <summary>
    /// Descriptive data saved with a test: name, operator, product model and serial, environment
    /// and remark; it feeds the CSV header and the file name.
    /// </summary>
    public class PressureLeakSaveInfo : ObservableObject
    {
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

        public DateTime ExecuteDateTime
        {
            get => _ExecuteDateTime;
            set => SetProperty(ref _ExecuteDateTime, value);
        }
        /// <summary>
        /// Set to the UTC time when the object is constructed.
        /// </summary>
        private DateTime _ExecuteDateTime = DateTime.UtcNow;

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

        /// <summary>
        /// Defaults used when no last-used copy exists: 20 in Celsius and 45 humidity.
        /// </summary>
        public double Temperature { get; set; } = 20;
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
        /// ExecuteDateTime is not copied, so the clone carries its own construction time, not the
        /// source's.
        /// </summary>
        public PressureLeakSaveInfo Clone()
        {
            PressureLeakSaveInfo saveInfo = new PressureLeakSaveInfo
            {
                Name = Name,
                Operator = Operator,

                Model = Model,
                SN = SN,

                Temperature = Temperature,
                TemperatureUnitId = TemperatureUnitId,

                Humidity = Humidity,

                Remark = Remark
            };

            return saveInfo;
        }

        /// <summary>
        /// Always two decimals, whatever the unit.
        /// </summary>
        public string GetTemperatureStr()
        {
            string str = Temperature.ToString(2, false);

            return str;
        }

        /// <summary>
        /// An unknown TemperatureUnitId gives an empty name, leaving a trailing space in
        /// TemperatureStr_WithUnit.
        /// </summary>
        public string GetTemperatureUnitName()
        {
            Unit unit = Units.GetUnitById(TemperatureUnitId);

            if (unit != null)
            {
                return unit.Name;
            }
            else
            {
                return string.Empty;
            }
        }
        public void FormatTemperatureStr_WithUnit()
        {
            TemperatureStr_WithUnit = GetTemperatureStr() + " " + GetTemperatureUnitName();
        }

        public string GetHumidityStr()
        {
            string str = Humidity.ToString(2, false);

            return str;
        }

        public void FormatHumidityStr_WithUnit()
        {
            // Humidity has no stored unit id; the RH name is always used.
            HumidityStr_WithUnit = GetHumidityStr() + " " + HumidityUnit.RH.Name;
        }

        public void Format()
        {
            FormatTemperatureStr_WithUnit();
            FormatHumidityStr_WithUnit();
        }

        /// <summary>
        /// When nothing is stored under the key, a new instance with default values and the current
        /// UTC time is returned.
        /// </summary>
        public static PressureLeakSaveInfo LoadFromLast()
        {
            PressureLeakSaveInfo saveInfo = DBUserConfig.GetByKey_Json<PressureLeakSaveInfo>("PressureLeakSaveInfoLast");

            if (saveInfo == null)
            {
                saveInfo = new PressureLeakSaveInfo();
            }

            return saveInfo;
        }

        public bool SaveToLast()
        {
            return DBUserConfig.UpdateOrInsert_Json("PressureLeakSaveInfoLast", this);
        }
    }

    /// <summary>
    /// Measured results of one run. The four tracked points, ChartImage and Decimals are persisted.
    /// LeakageStr, LeakRateStr_WithUnit and TestTimeSpanStr are not, so CalculateData must rebuild
    /// them after loading.
    /// </summary>
    public class PressureLeakTestData : ObservableObject
    {
        public PressureLeakPointData StartPressure
        {
            get => _StartPressure;
            set => SetProperty(ref _StartPressure, value);
        }
        private PressureLeakPointData _StartPressure = new PressureLeakPointData();

        public PressureLeakPointData EndPressure
        {
            get => _EndPressure;
            set => SetProperty(ref _EndPressure, value);
        }
        private PressureLeakPointData _EndPressure = new PressureLeakPointData();

        public PressureLeakPointData MinPressure
        {
            get => _MinPressure;
            set => SetProperty(ref _MinPressure, value);
        }
        private PressureLeakPointData _MinPressure = new PressureLeakPointData();

        public PressureLeakPointData MaxPressure
        {
            get => _MaxPressure;
            set => SetProperty(ref _MaxPressure, value);
        }
        private PressureLeakPointData _MaxPressure = new PressureLeakPointData();

        [JsonIgnore]
        public string LeakageStr
        {
            get => _LeakageStr;
            set => SetProperty(ref _LeakageStr, value);
        }
        private string _LeakageStr = string.Empty;
        [JsonIgnore]
        public string LeakRateStr_WithUnit
        {
            get => _LeakRateStr_WithUnit;
            set => SetProperty(ref _LeakRateStr_WithUnit, value);
        }
        private string _LeakRateStr_WithUnit = string.Empty;
        [JsonIgnore]
        public string TestTimeSpanStr
        {
            get => _TestTimeSpanStr;
            set => SetProperty(ref _TestTimeSpanStr, value);
        }
        private string _TestTimeSpanStr = string.Empty;

        public byte[] ChartImage { get; set; } = null;

        /// <summary>
        /// Decimal places for every pressure string of this test, including leakage, leak rate and
        /// exported samples.
        /// </summary>
        public int Decimals { get; set; } = 0;

        /// <summary>
        /// Replaces the point objects instead of clearing them, so bindings on StartPressure and
        /// the other points are notified. Code still holding an old point keeps its old values.
        /// </summary>
        public void Reset()
        {
            StartPressure = new PressureLeakPointData();
            EndPressure = new PressureLeakPointData();
            MinPressure = new PressureLeakPointData();
            MaxPressure = new PressureLeakPointData();

            LeakageStr = string.Empty;

            LeakRateStr_WithUnit = string.Empty;

            TestTimeSpanStr = string.Empty;

            ChartImage = null;

            Decimals = 0;
        }

        /// <summary>
        /// Formats all four points with this object's Decimals.
        /// </summary>
        public void Format()
        {
            StartPressure.Format(this);
            EndPressure.Format(this);
            MinPressure.Format(this);
            MaxPressure.Format(this);
        }

        /// <summary>
        /// Seeds all four points with the first reading so that min and max start equal to it. Call
        /// before SetEndPressure so its comparisons start from a real reading, not NaN.
        /// </summary>
        public void InitPressure(double liveDataValue, DateTime dateTime)
        {
            StartPressure.Value = liveDataValue;
            StartPressure.DateTime = dateTime;

            EndPressure.Value = liveDataValue;
            EndPressure.DateTime = dateTime;

            MinPressure.Value = liveDataValue;
            MinPressure.DateTime = dateTime;

            MaxPressure.Value = liveDataValue;
            MaxPressure.DateTime = dateTime;

            Format();
        }

        /// <summary>
        /// Every reading becomes the end point. Min or Max is replaced only when the reading lies
        /// beyond it. Example: seeded at 100, then 98 sets Min to 98, then 103 sets Max to 103 and
        /// End to 103.
        /// </summary>
        public void SetEndPressure(double liveDataValue, DateTime dateTime)
        {
            EndPressure.Value = liveDataValue;
            EndPressure.DateTime = dateTime;

            EndPressure.Format(this);

            // Because Min never exceeds Max, a reading below Min cannot also be above Max, so
            // else-if loses no update.
            if (XMath.IsLess(liveDataValue, MinPressure.Value))
            {
                MinPressure.Value = liveDataValue;
                MinPressure.DateTime = dateTime;

                MinPressure.Format(this);
            }
            else if (XMath.IsGreater(liveDataValue, MaxPressure.Value))
            {
                MaxPressure.Value = liveDataValue;
                MaxPressure.DateTime = dateTime;

                MaxPressure.Format(this);
            }
        }

        /// <summary>
        /// Uses only the start and end points; Min and Max take no part. Example: start 100 and end
        /// 97 sixty seconds later give leakage -3, a rate of -0.05 per second and -3 per minute,
        /// and a duration of "00:01:00".
        /// </summary>
        public void CalculateData(PressureLeakRunInfo runInfo)
        {
            TimeSpan diff = EndPressure.DateTime - StartPressure.DateTime;
            double diffSecond = diff.TotalSeconds;

            // When the end is not after the start, nothing is computed, and the three strings keep
            // their earlier values, which are empty after Reset.
            if(diffSecond <= 0)
            {

            }
            else
            {
                // 漏气量 = （测试结束时A气囊的压力值 - 测试开始时A气囊的压力值）
                double leakage = EndPressure.Value - StartPressure.Value;
                LeakageStr = leakage.ToString(Decimals, true);

                // The sign is kept, so a falling pressure gives a negative leakage and rate.
                double ratio = leakage / diffSecond;

                string ratioSecond = ratio.ToString(Decimals, true);
                string ratioMinute = (ratio * 60).ToString(Decimals, true);

                // The unit part comes from runInfo.UnitStr, so it is empty unless runInfo.Format
                // has run.
                LeakRateStr_WithUnit = $"{ratioSecond} {runInfo.UnitStr}/s; {ratioMinute} {runInfo.UnitStr}/min";

                TestTimeSpanStr = diff.ToString();
            }
        }
    }

    /// <summary>
    /// Aggregate of one test, stored as JSON in DBPressureLeakTestInfo.Content and exported to CSV
    /// with its per-second point data.
    /// </summary>
    public class PressureLeakTestInfo
    {
        /// <summary>
        /// RunInfo and SaveInfo start null; Init and the CSV export dereference them, so both must
        /// be set or come from JSON.
        /// </summary>
        public PressureLeakRunInfo RunInfo { get; set; } = null;
        public PressureLeakTestData TestData { get; set; } = new PressureLeakTestData();
        [System.Text.Json.Serialization.JsonIgnore]
        public PressureLeakResultData ResultData { get; set; } = new PressureLeakResultData();
        public PressureLeakSaveInfo SaveInfo { get; set; } = null;

        #region Export

        private const string PRESSURE_LEAK_TEST_CSV_FOLDER_NAME = "PressureLeakTest";

        #endregion

        /// <summary>
        /// Only replaces ResultData with a new empty instance.
        /// </summary>
        public void CalculateResultData()
        {

            ResultData = new PressureLeakResultData();
        }

        /// <summary>
        /// Rebuilds every display string after deserialization. RunInfo.Format must precede
        /// TestData.CalculateData because the leak-rate text reads RunInfo.UnitStr.
        /// </summary>
        public void Init()
        {
            RunInfo.Format();
            TestData.Format();
            TestData.CalculateData(RunInfo);
            CalculateResultData();
            SaveInfo.Format();
        }

        /// <summary>
        /// Any exception, including a null argument, yields null. The display strings of the result
        /// stay empty until Init is called.
        /// </summary>
        public static PressureLeakTestInfo Parse(DBPressureLeakTestInfo dbTestInfo)
        {
            try
            {
                PressureLeakTestInfo info = JsonConvert.DeserializeObject<PressureLeakTestInfo>(dbTestInfo.Content);

                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Each call creates a new GUID id, so converting the same object twice gives two distinct
        /// records; a serialization error returns null.
        /// </summary>
        public DBPressureLeakTestInfo ConvertToDB()
        {
            try
            {
                DBPressureLeakTestInfo dbInfo = new DBPressureLeakTestInfo
                {
                    ID = Guid.NewGuid().ToString(),
                    Content = JsonConvert.SerializeObject(this)
                };

                return dbInfo;
            }
            catch
            {
                return null;
            }
        }

        #region Export

        /// <summary>
        /// Returns false when no record has this id or its JSON does not parse. Otherwise it
        /// formats the data with Init and writes the CSV file.
        /// </summary>
        public static bool Export(string id, string destPath)
        {
            DBPressureLeakTestInfo dbTestInfo = DBPressureLeakTestInfo.GetByID(id);

            if (dbTestInfo == null)
            {
                return false;
            }

            PressureLeakTestInfo info = PressureLeakTestInfo.Parse(dbTestInfo);
            if (info == null)
            {
                return false;
            }

            // The CSV cells read the display strings, which are empty until Init runs.
            info.Init();

            return info.SaveToCSVFile(id, destPath);
        }

        private bool SaveToCSVFile(string id, string destPath)
        {
            try
            {
                string csvStr = GetCSVStr(id);

                // The subfolder is created on first export.
                string fileFolder = System.IO.Path.Combine(destPath, PRESSURE_LEAK_TEST_CSV_FOLDER_NAME);

                if (!System.IO.Directory.Exists(fileFolder))
                {
                    System.IO.Directory.CreateDirectory(fileFolder);
                }

                string fileName = System.IO.Path.Combine(fileFolder, GetCSVFileName());

                // An existing file with the same name is deleted, so exporting again replaces it
                // instead of appending to it.
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }

                // Whether a UTF-8 BOM is written comes from UserConfig.CSVWithBOM.
                System.IO.File.WriteAllText(fileName, csvStr, new UTF8Encoding(UserConfig.Instance.CSVWithBOM));

                AppendDataToCSVFile(id, fileName);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the header block, one row per group: save info, run info, an optional custom-unit
        /// row, the results, and finally the column headings for the data rows. Labels come from
        /// the current language resource, and values are the preformatted display strings.
        /// </summary>
        private string GetCSVStr(string id)
        {
            StringBuilder sb = new StringBuilder();

            LanguageResource languageResource = LanguageHelper.LanguageResource;

            // 保存信息
            Append(sb, languageResource["LAN_ConfigName"], true);
            Append(sb, SaveInfo.Name);
            Append(sb, languageResource["LAN_Operator"]);
            Append(sb, SaveInfo.Operator);
            Append(sb, languageResource["LAN_ProductInfo_Model"]);
            Append(sb, SaveInfo.Model);
            Append(sb, languageResource["LAN_ProductInfo_SN"]);
            Append(sb, SaveInfo.SN);
            Append(sb, languageResource["LAN_EnvironmentTemperature"]);
            Append(sb, SaveInfo.TemperatureStr_WithUnit);
            Append(sb, languageResource["LAN_EnvironmentHumidity"]);
            Append(sb, SaveInfo.HumidityStr_WithUnit);
            Append(sb, languageResource["LAN_Remark"]);
            Append(sb, SaveInfo.Remark);
            AppendLineBreak(sb);

            // 运行信息
            Append(sb, languageResource["LAN_TestPressureValue"], true);
            Append(sb, RunInfo.TestPressureValueStr_WithUnit);
            Append(sb, languageResource["PressureType"]);
            Append(sb, ApplicationLanguageHelper.GetPTypeLanguage(RunInfo.PType));
            Append(sb, languageResource["LAN_WaitTimeSpan"]);
            Append(sb, RunInfo.WaitTimeSpanStr);
            Append(sb, languageResource["LAN_TestTimeSpan"]);
            Append(sb, RunInfo.TestTimeSpanStr);
            AppendLineBreak(sb);
            // Only for a negative UnitId; CustomUnit must then be non-null, unlike in GetUnitName,
            // or the export throws and returns false.
            if (RunInfo.IsCustomUnit())
            {
                Append(sb, languageResource["LAN_CustomUnit"], true);
                Append(sb, RunInfo.CustomUnit.Name);
                Append(sb, languageResource["LAN_BaseUnit"]);
                Append(sb, RunInfo.CustomUnit.RefUnitName);
                Append(sb, languageResource["LAN_Coefficient"]);
                // The factor is written with 15 decimals.
                Append(sb, RunInfo.CustomUnit.Factor.ToString(15, false));
                AppendLineBreak(sb);
            }

            // 测试结果
            {
                // Each point gives three cells: label, value and time.
                Append(sb, languageResource["LAN_StartPressure"], true);
                Append(sb, TestData.StartPressure.ValueStr);
                Append(sb, TestData.StartPressure.DateTimeStr);

                Append(sb, languageResource["LAN_EndPressure"]);
                Append(sb, TestData.EndPressure.ValueStr);
                Append(sb, TestData.EndPressure.DateTimeStr);

                Append(sb, languageResource["LAN_MinPressure"]);
                Append(sb, TestData.MinPressure.ValueStr);
                Append(sb, TestData.MinPressure.DateTimeStr);

                Append(sb, languageResource["LAN_MaxPressure"]);
                Append(sb, TestData.MaxPressure.ValueStr);
                Append(sb, TestData.MaxPressure.DateTimeStr);

                Append(sb, languageResource["LAN_Leakage"]);
                Append(sb, TestData.LeakageStr);
                Append(sb, languageResource["LAN_LeakRate"]);
                Append(sb, TestData.LeakRateStr_WithUnit);
                Append(sb, languageResource["LAN_TestTimeSpan"]);
                Append(sb, TestData.TestTimeSpanStr);

                AppendLineBreak(sb);
            }

            // Column headings for the rows that AppendDataToCSVFile writes next.
            Append(sb, languageResource["LAN_DateTime"], true);
            Append(sb, languageResource["LAN_PressureValue"]);
            AppendLineBreak(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Appends the point data one page at a time. Stored points carry no timestamp, so times
        /// are rebuilt from the start point's time plus one second per sample, carried across pages
        /// through the ref parameter.
        /// </summary>
        private void AppendDataToCSVFile(string id, string filePath)
        {
            // The first data row gets the recorded start time.
            DateTime dateTime = TestData.StartPressure.DateTime;
            int pageIndex = 0;
            while (true)
            {
                // Stops on an empty string, which comes from a null or empty page, or after a page
                // flagged as the last.
                string csvStr = GetCSVStr_Data(id, ref dateTime, ref pageIndex, out bool isEnd);
                if (string.IsNullOrEmpty(csvStr))
                {
                    return;
                }

                System.IO.File.AppendAllText(filePath, csvStr, new UTF8Encoding(UserConfig.Instance.CSVWithBOM));

                if (isEnd)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Fetches one page of up to 3600 points and writes one CSV row per point. Example with
        /// 7250 points: pages of 3600, 3600 and 50, and the short third page sets isEnd; with
        /// exactly 7200, a third query returns nothing and the caller stops on the empty string.
        /// </summary>
        private string GetCSVStr_Data(string id, ref DateTime dateTime, ref int pageIndex, out bool isEnd)
        {
            isEnd = false;

            StringBuilder sb = new StringBuilder();

            // One sample per second is assumed when rebuilding timestamps.
            TimeSpan step = TimeSpan.FromSeconds(1);

            int pageSize = 3600;
            // Point rows are keyed by the test id with its hyphens removed.
            List<DBPressureLeakTestPointData> list = DBPressureLeakTestPointData.Get(id.Replace("-",""), pageIndex, pageSize);
            if (list == null)
            {
                return string.Empty;
            }

            foreach (var item in list)
            {
                // The time is computed, not read from the stored point.
                Append(sb, DateTimeHelper.Format_Local(dateTime), true);
                Append(sb, item.Value.ToString(TestData.Decimals, true));
                AppendLineBreak(sb);

                dateTime = dateTime.Add(step);
            }

            // Only a short page proves that no more data follows; a full page always leads to
            // another query.
            if (list.Count < pageSize)
            {
                isEnd = true;
            }

            pageIndex++;

            return sb.ToString();
        }

        /// <summary>
        /// Builds name_operator_date.csv from the save info, so two exports with the same name,
        /// operator and time share a file name.
        /// </summary>
        private string GetCSVFileName()
        {
            string dateStr = DateTimeHelper.Format_Local_FileName(SaveInfo.ExecuteDateTime);

            string name = $"{SaveInfo.Name}_{SaveInfo.Operator}_{dateStr}.csv";

            return name;
        }

        /// <summary>
        /// Writes the configured separator before each cell except the first of a line; separator
        /// and line break both come from UserConfig.
        /// </summary>
        private void Append(StringBuilder stringBuilder, string data, bool isLineFirst = false)
        {
            if (!isLineFirst)
            {
                stringBuilder.Append(UserConfig.Instance.CSVListSeparator);
            }

            stringBuilder.Append(data);
        }

        private void AppendLineBreak(StringBuilder stringBuilder)
        {
            stringBuilder.Append(UserConfig.Instance.CSVLineBreak);
        }

        #endregion
    }

    /// <summary>
    /// Summary row for the test list: id, name, operator and execute time. Only IsChecked raises
    /// change notifications.
    /// </summary>
    public class PressureLeakTestSimpleInfo : ObservableObject
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Operator { get; set; }
        public long ExecuteDateTimeTicks { get; set; }
        public string ExecuteDateTime { get; set; }

        public bool IsChecked
        {
            get => _IsChecked;
            set => SetProperty(ref _IsChecked, value);
        }
        private bool _IsChecked = false;

        /// <summary>
        /// ExecuteDateTime is a display string formatted from the stored ticks, without seconds.
        /// Any exception, including a null argument, yields null.
        /// </summary>
        public static PressureLeakTestSimpleInfo Parse(DBPressureLeakTestSimpleInfo dbTestSimpleInfo)
        {
            try
            {
                PressureLeakTestSimpleInfo info = new PressureLeakTestSimpleInfo
                {
                    ID = dbTestSimpleInfo.ID,
                    Name = dbTestSimpleInfo.Name,
                    Operator = dbTestSimpleInfo.Operator,
                    ExecuteDateTimeTicks = dbTestSimpleInfo.ExecuteDateTimeTicks,
                    ExecuteDateTime = DateTimeHelper.Format_Local_WithoutSecond(dbTestSimpleInfo.ExecuteDateTimeTicks)
                };

                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the summary record for the given id from the save info, storing the execute time
        /// as ticks. Parse does not read Model or SN back, and a null saveInfo yields null.
        /// </summary>
        public static DBPressureLeakTestSimpleInfo GetDBTestSimpleInfo(string id, PressureLeakSaveInfo saveInfo)
        {
            try
            {
                DBPressureLeakTestSimpleInfo info = new DBPressureLeakTestSimpleInfo
                {
                    ID = id,
                    Name = saveInfo.Name,
                    Operator = saveInfo.Operator,
                    ExecuteDateTimeTicks = saveInfo.ExecuteDateTime.Ticks,
                    Model = saveInfo.Model,
                    SN = saveInfo.SN,
                };

                return info;
            }
            catch
            {
                return null;
            }
        }
    }
}
