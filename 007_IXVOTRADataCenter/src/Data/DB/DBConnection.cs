/*
 * Maps each DataSource value to an SQLite file under ConfigDefine.DataPath_DB and hands out
 * connections to that file one at a time per instance. The constructor resolves the path once and
 * creates the folder if needed. GetConnection then blocks on an instance mutex that is released
 * only when the returned connection is disposed. Callers must therefore dispose each connection,
 * on the same thread that obtained it, before another thread can get one.
 */
using Microsoft.Data.Sqlite;
using IXVOTRA.Common;
using System.IO;
using System.Threading;

namespace IXVOTRA.DataCenter.Data.DB
{
    public enum DataSource
    {
        /// <summary>
        /// 主数据库
        /// </summary>
        Main,

        /// <summary>
        /// 压力泄漏数据库
        /// </summary>
        PressureLeakTestDatas,

        /// <summary>
        /// 日志数据库
        /// </summary>
        ProgramLog,

        /// <summary>
        /// 手动运行测试数据库
        /// </summary>
        OperationDataDB,
    }

    public class DBConnection
    {
        public DataSource DataSource { get; private set; }
        public string DataSourceFilePath { get; private set; }

        /// <summary>
        /// A Mutex is used because it is released later, in the connection's Disposed handler, not
        /// in GetConnection itself. It is reentrant, so a thread that already holds one connection
        /// can take another, but each one needs its own dispose.
        /// </summary>
        Mutex _LockObj = new Mutex();
        
        /// <summary>
        ///  数据库操作句柄 
        /// </summary>
        /// <param name="dataSource"></param>
        public DBConnection(DataSource dataSource)
        {
            DataSource = dataSource;
            DataSourceFilePath = this.GetDataSourceFilePath();
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            return $"Data Source={DataSourceFilePath}";
        }

        /// <summary>
        /// 获取一个DB连接,使用之后需手动Open连接。
        /// </summary>
        /// <returns></returns>
        public SqliteConnection GetConnection()
        {
            _LockObj.WaitOne();
            var db = new SqliteConnection(this.GetConnectionString());
            db.Disposed += (sender, e) =>
            {
                _LockObj.ReleaseMutex();
            };
            return db;
        }

        /// <summary>
        /// 获取数据库存储文件路径
        /// </summary>
        /// <returns></returns>
        private string GetDataSourceFilePath()
        {
            // Main, and any value without a case such as OperationDataDB, keeps MainDataBase. For
            // example, ProgramLog resolves to DataPath_DB/ProgramLogsDataBase.sqlite.
            string dataBaseName = "MainDataBase";
            switch (DataSource)
            {
                case DataSource.Main:
                    break;

                case DataSource.PressureLeakTestDatas:
                    dataBaseName = "PressureLeakTestDatasDataBase";
                    break;

                case DataSource.ProgramLog:
                    dataBaseName = "ProgramLogsDataBase";
                    break;
            }
            if (!Directory.Exists(ConfigDefine.DataPath_DB))
            {
                Directory.CreateDirectory(ConfigDefine.DataPath_DB);
            }

            return Path.Combine(ConfigDefine.DataPath_DB, dataBaseName + ".sqlite");
        }
    }
}
