/*
 * Buffers operating records in a concurrent queue and writes them to a per-day SQLite database
 * from one background thread. Callers on any thread use AddOperationData. InitializeAsync must run
 * to delete old databases and start the writer; until then records only accumulate in memory. Once
 * a second the writer drains the queue into a batch, picks the file for the current date, reopens
 * the connection factory when that path changes, and inserts the batch. Entity gives the single
 * instance.
 */
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.DataCenter.Helper;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace IXVOTRA.OperatingData
{
    /// <summary>
    /// 运行数据管理：板卡实时数据、命令与诊断按天写入 OperationDataDB_yyyyMMdd.sqlite
    /// </summary>
    public class OperationDataManager
    {
        private static object locker = new object();

        private static OperationDataManager _Entity = null;
        public static OperationDataManager Entity
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists.
                // The same lock also guards starting the writer thread.
                if (_Entity == null)
                {
                    lock (locker)
                    {
                        if (_Entity == null)
                        {
                            _Entity = new OperationDataManager();
                        }
                    }
                }
                return _Entity;
            }
        }

        /// <summary>
        /// 写库间隔
        /// </summary>
        private const int SaveIntervalMilliseconds = 1000;

        private readonly ConcurrentQueue<OperationData> _Datas = new ConcurrentQueue<OperationData>();
        private Thread _SaveThread = null;
        private DBConnectionFactroy _Factroy = null;

        private OperationDataManager()
        {
        }

        /// <summary>
        /// 删除30天前的运行数据库，并启动写库线程
        /// </summary>
        public Task InitializeAsync()
        {
            return Task.Run(() =>
            {
                OperationDataHelper.DeleteOperationDataDBHistory();
                lock (locker)
                {
                    // A repeated InitializeAsync still deletes old databases but starts no second
                    // writer.
                    if (_SaveThread == null)
                    {
                        _SaveThread = new Thread(OnSaving) { IsBackground = true, Name = nameof(OperationDataManager) };
                        _SaveThread.Start();
                    }
                }
            });
        }

        public void AddOperationData(OperationData data)
        {
            _Datas.Enqueue(data);
        }

        private void OnSaving()
        {
            while (true)
            {
                // Sleeping first means a record can wait about one interval before it is written.
                Thread.Sleep(SaveIntervalMilliseconds);
                try
                {
                    List<DBOperationData> list = new List<DBOperationData>();
                    // Drains everything queued so far, including records added while draining.
                    while (_Datas.TryDequeue(out OperationData data))
                    {
                        list.Add(new DBOperationData() { Type = data.Type.ToString(), DateTime = data.DateTime, Data = data.Data });
                    }
                    if (list.Count == 0) continue;
                    // 每天一个数据库文件
                    string dbPath = DBConnectionFactroy.GetDefineDBPath($"{DataSource.OperationDataDB}_{DateTime.Now:yyyyMMdd}");
                    // The date comes from the time of writing, not from the record. A batch
                    // drained at 00:00:01 therefore goes into the new day's file, even if its
                    // records were queued before midnight.
                    if (_Factroy == null || _Factroy.DBPath != dbPath)
                    {
                        // The new factory is given the initialize SQL, so a new day's file is
                        // prepared before its first insert.
                        _Factroy = new DBConnectionFactroy(dbPath, new List<string>() { OperationDataHelper.GetInitializeSql() });
                    }
                    // An exception here is swallowed and the loop goes on; the dequeued batch is
                    // not put back.
                    OperationDataHelper.Insert(_Factroy, list);
                }
                catch
                {
                }
            }
        }
    }
}
