/*
 * Round-trips records through the data center's database helpers and through OperationDataManager.
 * The leak-test tests initialize the database and delete what they wrote in a finally; the
 * operation-data test only looks its row up. Leak-test points are first written to a shared table,
 * then copied into a table named after the record's ID, which ties the points to their record.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.DataCenter.Helper;
using IXVOTRA.OperatingData;
using Xunit;

namespace IXVOTRA.Tests.Data
{
    public class DataTests
    {
        [Fact]
        public void LeakTestRecordAndItsPointsAreWrittenAndQueried()
        {
            DataBase.Initialize();
            var info = new DBPressureLeakTestInfo { Content = "{\"Leak\":1.5}" };
            // Insert must report 1 for the single record written.
            Assert.Equal(1, info.Insert());
            DBPressureLeakTestPointData.CreatOrClearTable();
            DBPressureLeakTestPointData.Insert(new List<DBPressureLeakTestPointData> { new DBPressureLeakTestPointData(100.5), new DBPressureLeakTestPointData(100.25) });
            // The per-record table name is the ID with its dashes removed; for example, "ab-cd"
            // gives "abcd".
            string table = info.ID.Replace("-", "");
            DBPressureLeakTestPointData.CopyTable(table);
            try
            {
                Assert.Equal(info.Content, DBPressureLeakTestInfo.GetByID(info.ID).Content);
                // Get(table, 1, 1) yields only 100.25, the second of the two points inserted, so
                // one row is skipped and one is taken.
                Assert.Equal(new[] { 100.25 }, DBPressureLeakTestPointData.Get(table, 1, 1).Select(o => o.Value));
            }
            finally
            {
                DBPressureLeakTestInfo.Delete(info.ID);
                DBPressureLeakTestPointData.DeleteTable(table);
            }
            // After the finally runs, GetByID must return null for the deleted ID.
            Assert.Null(DBPressureLeakTestInfo.GetByID(info.ID));
        }

        [Fact]
        public void LeakTestListPagesNewestFirst()
        {
            DataBase.Initialize();
            // Ticks just below DateTime.MaxValue make these two the newest rows in the table, so
            // the first page of two, Get(0, 2), holds exactly them, newest first, whatever else is
            // stored.
            var older = new DBPressureLeakTestSimpleInfo { Name = "older", ExecuteDateTimeTicks = DateTime.MaxValue.Ticks - 2 };
            var newer = new DBPressureLeakTestSimpleInfo { Name = "newer", ExecuteDateTimeTicks = DateTime.MaxValue.Ticks - 1 };
            older.Insert();
            newer.Insert();
            try
            {
                Assert.Equal(new[] { "newer", "older" }, DBPressureLeakTestSimpleInfo.Get(0, 2).Select(o => o.Name));
            }
            finally
            {
                older.Delete();
                newer.Delete();
            }
        }

        [Fact]
        public void OperationDataAddedIsStoredInTodaysDatabase()
        {
            // Wait blocks until the asynchronous initialization has finished, before any data is
            // added.
            OperationDataManager.Entity.InitializeAsync().Wait();
            // A new GUID's bytes make the payload unique, so the lookup finds only this test's
            // row.
            byte[] payload = Guid.NewGuid().ToByteArray();
            OperationDataManager.Entity.AddOperationData(new OperationData { Type = OperationDataType.Diagnosis, DateTime = DateTime.Now.ToString("yyyyMMdd HH:mm:ss.fff"), Data = payload });

            // The database file name is the OperationDataDB name joined to today's date as
            // yyyyMMdd, the same day format the manager writes under.
            var factroy = new DBConnectionFactroy(DBConnectionFactroy.GetDefineDBPath($"{DataSource.OperationDataDB}_{DateTime.Now:yyyyMMdd}"), null);
            DBOperationData stored = null;
            // The row is written asynchronously, so the lookup is retried every 200 ms, up to 50
            // times (about 10 s).
            for (int i = 0; i < 50 && stored == null; i++)
            {
                Thread.Sleep(200);
                stored = OperationDataHelper.GetOperationDatas(factroy).FirstOrDefault(o => o.Data != null && o.Data.SequenceEqual(payload));
            }
            Assert.NotNull(stored);
            // Type is stored as the enum member's name.
            Assert.Equal("Diagnosis", stored.Type);
        }
    }
}
