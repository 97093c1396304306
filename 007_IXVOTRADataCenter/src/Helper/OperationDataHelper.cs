/*
 * Manages the operation-data store: SQL text for its table, a batched insert, a read of all rows,
 * a row count, and upkeep of the database files in DataPath_DB whose names start with the
 * OperationDataDB source name. Database methods take a DBConnectionFactroy, while the file methods
 * work on the folder directly and create it when it is missing. Most methods catch their own
 * exceptions and report failure through the return value: 0, -1, false or an empty list.
 */
using Dapper;
using IXVOTRA.Common;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.DataCenter.Data.DB;
using System.Globalization;

namespace IXVOTRA.DataCenter.Helper
{
    public class OperationDataHelper
    {
        private static string tableName = "OperationData";

        /// <summary>
        /// Id is INTEGER PRIMARY KEY, which SQLite makes an alias of the rowid, so Insert leaves it
        /// out and SQLite assigns it.
        /// </summary>
        private static string CreatSql = @"CREATE TABLE  IF Not Exists {0} (
                                                    Id       INTEGER PRIMARY KEY,
                                                    Type     TEXT,
                                                    DateTime TEXT,
                                                    Data BLOB
                                                ); ";

        public static string GetInitializeSql()
        {
            // Only returns the statement with the table name in place of {0}; running it is left
            // to the caller.
            string sql = $@" {CreatSql.Replace("{0}", tableName)} ";
            return sql;
        }

        public static int Insert(DBConnectionFactroy factroy, List<DBOperationData> list)
        {
            using (var conn = factroy.GetConnection())
            {
                conn.Open();
                var tran = conn.BeginTransaction();
                int result = 0;
                try
                {
                    string sql = $@"INSERT INTO {tableName} (                        
                                                      Type,
                                                      DateTime,
                                                      Data    )
                                       VALUES ( @Type,@DateTime,@Data ) ";
                    // Given a list, Dapper runs the INSERT once per element inside the transaction
                    // and returns the summed affected rows, e.g. 50 items give 50. Any failure
                    // rolls the whole batch back and returns 0, and an empty list also returns 0.
                    result = conn.Execute(sql, list,tran);
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    result = 0;
                    tran.Rollback();
                }

                return result;
            }
        }

        public static List<DBOperationData> GetOperationDatas(DBConnectionFactroy factroy)
        {
            var list = new List<DBOperationData>();
            try
            {
                using (var conn = factroy.GetConnection())
                {
                    // The connection is not opened here; Dapper opens a closed connection for the
                    // query and closes it afterwards. All rows are loaded at once, and any error
                    // returns an empty list.
                    string strSql = $@"SELECT Id,
                                                   Type,
                                                   DateTime,
                                                   Data
                                              FROM {tableName}";

                    var listData = conn.Query<DBOperationData>(strSql)?.ToList();
                    if (listData != null)
                    {
                        list.AddRange(listData);
                    }
                }
            }
            catch
            {
            }
            return list;
        }

        public static int GetOperationCount(DBConnectionFactroy factroy)
        {
            // -1 marks a failed count, so callers can tell it apart from an empty table's 0.
            // SQLite returns the count as a 64-bit integer, which ToString and TryParse turn into
            // an int.
            int count = -1;
            try
            {
                using (var conn = factroy.GetConnection())
                {
                    string sql = $@"select count(1) from {tableName} ";
                    object result = conn.ExecuteScalar(sql);
                    if (result != null && int.TryParse(result.ToString(), out int num))
                    {
                        count = num;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return count;
        }

        public static bool DeleteOperationDataDBHistory(int daysAgo = 30)
        {
            try
            {
                //仅仅对数据库的历史数据匹配规则进行查找
                if (!Directory.Exists(ConfigDefine.DataPath_DB))
                {
                    Directory.CreateDirectory(ConfigDefine.DataPath_DB);
                }
                //库数据文件
                string[] files = Directory.GetFiles(ConfigDefine.DataPath_DB, $"{DataSource.OperationDataDB}_*.sqlite");

                string[] delFiles = Directory.GetFiles(ConfigDefine.DataPath_DB, $"{DataSource.OperationDataDB}_*.sqlite-journal");

                // Database files and their -journal files go into one list and are judged by the
                // same date rule.
                var delList = new List<string>();
                delList.AddRange(files);
                delList.AddRange(delFiles);
                if (delList?.Count > 0)
                {
                    //根据文件名排序
                    Array.Sort(files);
                    var dtNow = DateTime.Now;
                    //遍历删除文件
                    foreach (var file in delList)
                    {
                        //文件名（不含后缀）
                        var fileName = Path.GetFileNameWithoutExtension(file);
                        // The removed extension is .sqlite or .sqlite-journal, so both kinds of
                        // file give "OperationDataDB_yyyyMMdd", and splits[1] holds the date text.
                        var splits = fileName.Split("_");
                        // A file is deleted when its second segment is not a yyyyMMdd date, or
                        // when that date plus daysAgo is before now. With the default 30, a file
                        // dated day D is deleted from midnight of day D+30 onward.
                        if (!(splits?.Length >= 2 && DateTime.TryParseExact(splits[1], "yyyyMMdd", CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime dateTime))
                            || dateTime.AddDays(daysAgo) < dtNow)
                        {
                            File.Delete(file);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static List<OperationDataDBInfo> GetOperationDataDBInfo()
        {
            List<OperationDataDBInfo> ret = new List<OperationDataDBInfo>();
            try
            {
                if (!Directory.Exists(ConfigDefine.DataPath_DB))
                {
                    Directory.CreateDirectory(ConfigDefine.DataPath_DB);
                }

                // This pattern has no underscore, so it matches any name starting with
                // OperationDataDB. Sorting by name puts yyyyMMdd-dated files in date order.
                string[] files = Directory.GetFiles(ConfigDefine.DataPath_DB, $"{DataSource.OperationDataDB}*.sqlite");

                if (files != null && files.Length > 0)
                {
                    foreach (string str in files)
                    {
                        var fileinfo = new FileInfo(str);

                        var info = new OperationDataDBInfo();
                        info.Name = Path.GetFileNameWithoutExtension(str.Trim());
                        info.Length = fileinfo.Length;
                        info.FullPath = str;
                        ret.Add(info);
                    }
                    ret = ret.OrderBy(o => o.Name).ToList();
                }
            }
            catch
            {
            }
            return ret;
        }

        public static bool CopyOperationDB(List<string> dbPaths,string destDirectory)
        {
            try
            {
                // A null or empty list copies nothing and returns true.
                if (dbPaths != null && dbPaths.Count > 0)
                {
                    if (!Directory.Exists(destDirectory))
                    {
                        Directory.CreateDirectory(destDirectory);
                    }


                    foreach (var s in dbPaths)
                    {
                        // Paths that no longer exist are skipped, and copies keep the source file
                        // name. The first copy that fails returns false at once, and the files
                        // copied before it stay in place.
                        if (File.Exists(s))
                        {
                            // E:\DataBak\OperationData_20231225.sqlite
                            if (!CommonMethod.FileCopy(s, Path.Combine(destDirectory, Path.GetFileName(s)))) return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
