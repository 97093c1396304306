/*
 * Manages leak test point values in the separate leak-test-data database. CreatOrClearTable
 * readies the working table before a test, Insert adds batches of points to it, and CopyTable
 * snapshots it under a name the caller gives. Get pages through a named table, and DeleteTable
 * drops one. Every method opens its own connection.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 密封性测试点数据：测试中的点写入本表，保存时复制为以测试ID（去掉“-”）命名的表
    /// </summary>
    [DataTableInfo(DataSource.PressureLeakTestDatas)]
    public class DBPressureLeakTestPointData
    {
        [DataColumnInfo("REAL", 0, isNullable: false)]
        public double Value { get; set; }

        public DBPressureLeakTestPointData()
        {
        }

        public DBPressureLeakTestPointData(double value)
        {
            Value = value;
        }

        /// <summary>
        /// 创建或清空当前测试的点数据表
        /// </summary>
        public static void CreatOrClearTable()
        {
            // Table setup runs first so that the delete below has a table to clear.
            DataBase.InitDataTable(DataBase.DBConnection_PressureLeakTestDatas, typeof(DBPressureLeakTestPointData));
            using (SqliteConnection connection = DataBase.DBConnection_PressureLeakTestDatas.GetConnection())
            {
                connection.Open();
                connection.Execute("delete from DBPressureLeakTestPointData");
            }
        }

        public static int Insert(List<DBPressureLeakTestPointData> datas)
        {
            using (SqliteConnection connection = DataBase.DBConnection_PressureLeakTestDatas.GetConnection())
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    // Dapper runs the insert once for each list item inside the one transaction,
                    // and a single commit lands the whole batch; 500 points return 500.
                    int count = connection.Execute("insert into DBPressureLeakTestPointData(Value) values (@Value)", datas, tran);
                    tran.Commit();
                    return count;
                }
            }
        }

        /// <summary>
        /// 将当前测试的点数据复制到名为 tableName 的表
        /// </summary>
        public static int CopyTable(string tableName)
        {
            using (SqliteConnection connection = DataBase.DBConnection_PressureLeakTestDatas.GetConnection())
            {
                connection.Open();
                // If a table with this name already exists it is left unchanged and nothing is
                // copied. Quoting lets a name that begins with a digit serve as an identifier.
                return connection.Execute($"create table if not exists \"{tableName}\" as select * from DBPressureLeakTestPointData");
            }
        }

        public static int DeleteTable(string tableName)
        {
            using (SqliteConnection connection = DataBase.DBConnection_PressureLeakTestDatas.GetConnection())
            {
                connection.Open();
                // Dropping a table that does not exist is not an error.
                return connection.Execute($"drop table if exists \"{tableName}\"");
            }
        }

        public static List<DBPressureLeakTestPointData> Get(string tableName, int pageIndexFromZero, int rowNumber)
        {
            try
            {
                // The page index counts from zero, and each row's Value is cast to double into a
                // new instance.
                return DataBase.TablePressureLeakTestPointData
                    .Select(tableName, pageIndexFromZero, rowNumber)
                    .GetList()
                    .Select(x => new DBPressureLeakTestPointData((double)x.Value))
                    .ToList();
            }
            catch (Exception ex)
            {
                // Any failure returns null rather than an empty list, so callers must check for
                // null.
                return null;
            }
        }
    }
}
