/*
 * Sets up the SQLite storage: three connections, one per database file, and typed table handles
 * bound to them as shared statics. Initialize must run before any query. It creates each missing
 * folder and empty file and registers the native SQLite provider. It then scans this assembly for
 * classes marked with DataTableInfoAttribute and issues a CREATE TABLE IF NOT EXISTS for each,
 * built from the DataColumnInfoAttribute on its properties.
 */
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace IXVOTRA.DataCenter.Data.DB
{
    public class DataBase
    {
        /// <summary>
        /// Each connection is fixed to one DataSource value, and GetDBConnection maps a DataSource
        /// back to one of these three.
        /// </summary>
        public static DBConnection DBConnection = new DBConnection(DataSource.Main);
        public static DBConnection DBConnection_PressureLeakTestDatas = new DBConnection(DataSource.PressureLeakTestDatas);
        public static DBConnection DBConnection_ProgramLog = new DBConnection(DataSource.ProgramLog);

        /// <summary>
        /// 用户配置
        /// </summary>
        public static DataTable<DBUserConfig> TableUserConfig = new DataTable<DBUserConfig>(DBConnection);

        /// <summary>
        /// 压力开关测试数据
        /// </summary>
        public static DataTable<DBPressureSwitchTestInfo> TablePressureSwitchTestInfo = new DataTable<DBPressureSwitchTestInfo>(DBConnection);

        /// <summary>
        /// 压力开关测试数据 精简版
        /// </summary>
        public static DataTable<DBPressureSwitchTestSimpleInfo> TablePressureSwitchTestSimpleInfo = new DataTable<DBPressureSwitchTestSimpleInfo>(DBConnection);

        /// <summary>
        /// 密封性测试数据
        /// </summary>
        public static DataTable<DBPressureLeakTestInfo> TablePressureLeakTestInfo = new DataTable<DBPressureLeakTestInfo>(DBConnection);

        /// <summary>
        /// 密封性测试数据 精简版
        /// </summary>
        public static DataTable<DBPressureLeakTestSimpleInfo> TablePressureLeakTestSimpleInfo = new DataTable<DBPressureLeakTestSimpleInfo>(DBConnection);

        /// <summary>
        /// 密封性测试点数据
        /// </summary>
        public static DataTable<DBPressureLeakTestPointData> TablePressureLeakTestPointData = new DataTable<DBPressureLeakTestPointData>(DBConnection_PressureLeakTestDatas);

        /// <summary>
        /// 运行日志
        /// </summary>
        public static DataTable<DBProgramLogInfo> TableProgramLogInfo = new DataTable<DBProgramLogInfo>(DBConnection_ProgramLog);

        /// <summary>
        /// 初始化数据源
        /// </summary>
        public static void Initialize()
        {
            // Files are created before the provider is registered and tables are built, so each
            // CREATE TABLE statement finds an existing file to open.
            InitializeDataSourceFile(DBConnection);
            InitializeDataSourceFile(DBConnection_PressureLeakTestDatas);
            InitializeDataSourceFile(DBConnection_ProgramLog);
            // Registers the native SQLite library, which has to happen before InitializeDataTables
            // opens any connection.
            SQLitePCL.Batteries.Init();
            InitializeDataTables();
        }

        /// <summary>
        /// 根据数据源连接生成对应的连接文件
        /// </summary>
        /// <param name="dBConnection"></param>
        public static void InitializeDataSourceFile(DBConnection dBConnection)
        {
            // Creates the folder and then a zero-length file, which SQLite treats as an empty
            // database. Close releases the handle that File.Create returns, so later connections
            // can open the file.
            if (!Directory.Exists(Path.GetDirectoryName(dBConnection.DataSourceFilePath)))
                Directory.CreateDirectory(Path.GetDirectoryName(dBConnection.DataSourceFilePath));
            if (!File.Exists(dBConnection.DataSourceFilePath))
                File.Create(dBConnection.DataSourceFilePath).Close();
        }

        /// <summary>
        /// 初始化数据表
        /// </summary>
        public static void InitializeDataTables()
        {
            var dataTableAssembly = Assembly.GetAssembly(typeof(DataTableInfoAttribute));
            if (dataTableAssembly == null)
            {
                return;
            }
            // The predicate always returns false, so Any never stops early and every exported type
            // is visited; Any serves only as a loop here.
            dataTableAssembly.GetExportedTypes().Any(x =>
            {
                var attrs = x.GetCustomAttributes(typeof(DataTableInfoAttribute), false);
                if (attrs.Length > 0)
                {
                    var attr = (DataTableInfoAttribute)attrs[0];
                    var dBConnection = GetDBConnection(attr.DataSource);
                    InitDataTable(dBConnection, x);
                }
                return false;
            });
        }

        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public static DBConnection GetDBConnection(DataSource dataSource)
        {
            // Main and any value without a case, such as OperationDataDB, fall through to the main
            // connection.
            switch (dataSource)
            {
                case DataSource.Main:
                    break;
                case DataSource.PressureLeakTestDatas:
                    {
                        return DBConnection_PressureLeakTestDatas;
                    }
                case DataSource.ProgramLog:
                    {
                        return DBConnection_ProgramLog;
                    }
            }
            return DBConnection;
        }

        /// <summary>
        /// 初始化数据表
        /// </summary>
        /// <param name="dBConnection"></param>
        /// <param name="type"></param>
        public static void InitDataTable(DBConnection dBConnection, Type type)
        {
            // Any exception, whether from reflection or from SQLite, is caught and not reported.
            // The table is then not created, and the scan goes on to the next class.
            try
            {
                // The class name becomes the table name and each annotated property name becomes a
                // column name. Unannotated properties are ignored, and a class with none of them
                // gets no table.
                string table = type.Name;
                List<(string, string)> columnsInfo = new List<(string, string)>();
                type.GetProperties().Any(x =>
                {
                    var arrrs = x.GetCustomAttributes(typeof(DataColumnInfoAttribute), false).FirstOrDefault();
                    if (arrrs != null)
                        columnsInfo.Add((x.Name, (arrrs as DataColumnInfoAttribute).GetColumnInfo()));
                    return false;
                });
                if (columnsInfo.Count == 0)
                    return;
                using (var connection = dBConnection.GetConnection())
                {
                    connection.Open();
                    // Example: a class Foo with ID marked [DataColumnInfo("TEXT", isPrimaryKey:
                    // true)] and Value marked [DataColumnInfo("REAL", isNullable: true)] gives
                    // "CREATE TABLE IF NOT EXISTS Foo (ID TEXT PRIMARY KEY NOT NULL ,Value REAL
                    // )". TrimEnd drops only the last comma. An existing table is left as it is,
                    // so a property added later does not add a column.
                    var cmdStr = "CREATE TABLE IF NOT EXISTS " + table + " (";
                    columnsInfo.ForEach(x =>
                    {
                        cmdStr = cmdStr + x.Item1 + " " + x.Item2 + " ,";
                    });
                    cmdStr = cmdStr.TrimEnd(',');
                    cmdStr += ")";
                    var command = new SqliteCommand(cmdStr, connection);
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Console entry point: prints a greeting, runs Initialize, looks up one row of the
        /// pressure-switch simple-info table by a fixed ID, and waits for Enter.
        /// </summary>
        static void Main(params string[] args)
        {
            Console.WriteLine("Hello, World!");
            Initialize();
            var entity = DataBaseExtensions.Where(DataBaseExtensions.Select(TablePressureSwitchTestSimpleInfo), x => x.ID == "eae7b819-f763-44e0-89b0-ef341a3ab08c").GetEntity();

            Console.ReadLine();
        }
    }
}
