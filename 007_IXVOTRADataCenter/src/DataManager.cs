/*
 * Keeps small data in JSON files. The accumulator reading is one file whose path GetFilePath
 * picks, read and written with Newtonsoft.Json. Calibration records are stored one file each, with
 * System.Text.Json, in a folder that GetCalibrationRecordPath builds from the record type and the
 * manufacturer or user scope. Saving, listing and deleting records all resolve that same folder,
 * so they see each other's files only when called with the same type and scope.
 */
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter.Data.CalibrationRecord;
using IXVOTRA.DataCenter.Data.SystemStatus;
using Newtonsoft.Json;

namespace IXVOTRA.DataCenter
{
    public class DataManager
    {
        /// <summary>
        /// 读取蓄能器数据
        /// </summary>
        /// <returns></returns>
        public static Accumulator ReadAccumulatorData()
        {
            // Never returns null: empty content is replaced by a default with NaN pressure, and a
            // read error gives a fresh default without touching the file.
            Accumulator returnModel = ReadModel<Accumulator>(GetFilePath(DataFileName.Accumulator));
            return returnModel;
        }

        /// <summary>
        /// 写入蓄能器数据
        /// </summary>
        /// <returns></returns>
        public static void WriteAccumulatorData(double pressure_kPa, DateTime dateTime)
        {
            WirteModel(GetFilePath(DataFileName.Accumulator), new Accumulator(pressure_kPa, dateTime));
        }

        public static List<CalibrationRecord> GetCalibrationRecords(CalibrationRecordType type, bool isMfr)
        {
            List<CalibrationRecord> records = new List<CalibrationRecord>();
            var recordPath = GetCalibrationRecordPath(type, isMfr);
            // A scope with no folder yet yields an empty list rather than an error.
            if (!Directory.Exists(recordPath))
            {
                return records;
            }
            var jsonFiles = Directory.GetFiles(recordPath, string.Format("*{0}", ConfigDefine.DataFileSuffix));
            foreach (var jsonFile in jsonFiles)
            {
                var json = CommonMethod.ReadFile(jsonFile);
                if (string.IsNullOrEmpty(json))
                {
                    continue;
                }

                // Files with empty content, or that deserialize to null, are skipped. A file that
                // fails to parse raises a JsonException to the caller.
                var record = System.Text.Json.JsonSerializer.Deserialize<CalibrationRecord>(json);
                if (record == null)
                {
                    continue;
                }

                records.Add(record);
            }
            return records;
        }

        public static void SaveCalibrationRecord(CalibrationRecord record, bool isMfr)
        {
            var recordPath = GetCalibrationRecordPath(record.type, isMfr);
            // The name is the save time as yyyy-MM-dd-HH-mm-ss, an underscore, the record ID and
            // the suffix. Saving one record twice in different seconds therefore leaves two files,
            // and GetCalibrationRecords returns both.
            var filePath = Path.Combine(recordPath, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_" + record.ID + ConfigDefine.DataFileSuffix);
            var json = System.Text.Json.JsonSerializer.Serialize(record);

            CommonMethod.WriteFile(filePath, json);
        }

        public static void DeleteCalibrationRecord(CalibrationRecordType type, bool isMfr)
        {
            // Directory.Delete throws DirectoryNotFoundException when the folder does not exist.
            var recordPath = GetCalibrationRecordPath(type, isMfr);
            // 删除整个文件夹
            Directory.Delete(recordPath, true);
        }

        private static string GetCalibrationRecordPath(CalibrationRecordType type, bool isMfr)
        {
            // The path is DataRootPath, then the calibration-record folder, then the Mfr or User
            // folder, then the type's folder. A type without a case leaves the last part empty,
            // which Path.Combine skips, so the path ends at the scope folder.
            string newPath = isMfr ? ConfigDefine.DataDirectory_Mfr : ConfigDefine.DataDirectory_User;
            string recordTypePath = string.Empty;
            switch (type)
            {
                case CalibrationRecordType.Module:
                    {
                        recordTypePath = ConfigDefine.DataDirectory_CalibrationRecordModule;
                        break;
                    }
                case CalibrationRecordType.PressureSource:
                    {
                        recordTypePath = ConfigDefine.DataDirectory_CalibrationRecordPressureSource;
                        break;
                    }
                case CalibrationRecordType.SelfCalibration:
                    {
                        recordTypePath = ConfigDefine.DataDirectory_CalibrationRecordSelf;
                        break;
                    }
            }
            return Path.Combine(ConfigDefine.DataRootPath, ConfigDefine.DataDirectory_CalibrationRecord, newPath, recordTypePath);
        }

        /// <summary>
        /// 获取文件的路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetFilePath(DataFileName fileName)
        {
            // A file listed in DataFilePath_Map goes into its mapped folder, and any other file
            // into DataRootPath. The name is the enum name plus the data suffix, e.g. Accumulator
            // followed by the suffix.
            if (ConfigDefine.DataFilePath_Map.ContainsKey(fileName))
            {
                return Path.Combine(ConfigDefine.DataFilePath_Map[fileName], fileName.ToString() + ConfigDefine.DataFileSuffix);
            }
            return Path.Combine(ConfigDefine.DataRootPath, fileName.ToString() + ConfigDefine.DataFileSuffix);
        }

        /// <summary>
        /// 读取数据模型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <returns></returns>
        private static T ReadModel<T>(string path) where T : class, new()
        {
            try
            {
                string json = CommonMethod.ReadFile(path);
                if (string.IsNullOrEmpty(json))
                {
                    T model = new T();
                    json = JsonConvert.SerializeObject(model);
                    CommonMethod.WriteFile(path, json);
                    return model;
                }
                else
                {
                    // JSON that deserializes to null, such as the literal null, also yields a
                    // default, and this branch does not rewrite the file.
                    T model = JsonConvert.DeserializeObject<T>(json);
                    if (model == null)
                        model = new T();
                    return model;
                }
            }
            catch (Exception ex)
            {
                return new T();
            }
        }

        /// <summary>
        /// 写数据模型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="path"></param>
        /// <param name="model"></param>
        private static void WirteModel<T>(string path, T model)
        {
            string json = JsonConvert.SerializeObject(model);
            CommonMethod.WriteFile(path, json);
        }
    }
}
