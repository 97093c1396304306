/*
 * Opens SQLite connections to a file path that the caller supplies, and can create the file and
 * its tables at construction. When table scripts are given, the constructor makes sure the folder
 * exists, takes a connection through GetConnection and runs every script on it in list order.
 * Disposing that connection releases the mutex, so the factory is free for later callers. Each
 * instance serialises its connections, so GetConnection waits until the previous connection has
 * been disposed.
 */
using Microsoft.Data.Sqlite;
using IXVOTRA.Common;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Newtonsoft.Json.Converters;
using Dapper;

namespace IXVOTRA.DataCenter.Data.DB
{
    public class DBConnectionFactroy
    {
        public string DBName { get; }        
        public string DBPath { get; }

        /// <summary>
        /// Owned by the thread that calls GetConnection and released by the connection's Disposed
        /// handler, so a connection must be disposed on the thread that obtained it.
        /// </summary>
        Mutex _LockObj = new Mutex();

        /// <summary>
        /// 初始化一个数据库连接咨询客，可以创建数据库
        /// </summary>
        /// <param name="dbPath">数据库路径</param>
        /// <param name="initializeTablesSql">数据库初始化，需要新建表的脚本</param>
        public DBConnectionFactroy(string dbPath, List<string> initializeTablesSql)
        {
            this.DBPath = dbPath;
            this.DBName = Path.GetFileNameWithoutExtension(this.DBPath);

            // A null list skips both the folder creation and the scripts. An empty list still
            // opens a connection, and under Microsoft.Data.Sqlite's default open mode that creates
            // an empty database file.
            if (initializeTablesSql is not null)
            {
                if (!Directory.Exists(Path.GetDirectoryName(DBPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(DBPath));
                }

                using (var sqlCon = this.GetConnection())
                {
                    sqlCon.Open();
                    foreach (var script in initializeTablesSql)
                    {
                        // 这将创建数据库，如果数据库尚不存在。
                        sqlCon.Execute(script);
                    }
                }
            }
        }

        /// <summary>
        /// 获取标准存储路径
        /// </summary>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public static string GetDefineDBPath(string dbName)
        {
            // Builds a standard dbPath for the constructor: GetDefineDBPath("Logs") gives
            // DataPath_DB/Logs.sqlite, and the folder is created first if it is missing.
            if (!Directory.Exists(ConfigDefine.DataPath_DB))
            {
                Directory.CreateDirectory(ConfigDefine.DataPath_DB);
            }
            return Path.Combine(ConfigDefine.DataPath_DB, dbName + ".sqlite");
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        /// <returns></returns>
        private string GetConnectionString()
        {
            return $"Data Source={DBPath}";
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
    }
}
