/*
 * Stores leak test records in the main database as an ID plus JSON content. Insert writes this
 * object, Delete removes a row by ID, and GetByID looks a row up through the table query helper.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Linq.Expressions;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 密封性测试数据：完整记录以 JSON 存于 Content
    /// </summary>
    [DataTableInfo]
    public class DBPressureLeakTestInfo
    {
        [DataColumnInfo("TEXT", 36, isNullable: false, isPrimaryKey: true)]
        public string ID { get; set; }

        [DataColumnInfo("TEXT", 0, isNullable: true)]
        public string Content { get; set; }

        public int Insert()
        {
            // The generated ID is written onto this object, so the caller can read the new key
            // after Insert returns.
            if (string.IsNullOrEmpty(this.ID)) this.ID = Guid.NewGuid().ToString();
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();
                return connection.Execute("insert into DBPressureLeakTestInfo(ID, Content) values (@ID, @Content)", this);
            }
        }

        public static int Delete(string id)
        {
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();
                return connection.Execute("delete from DBPressureLeakTestInfo where ID = @ID", new { ID = id });
            }
        }

        public static DBPressureLeakTestInfo GetByID(string id)
        {
            try
            {
                Expression<Func<DBPressureLeakTestInfo, bool>> exp = x => x.ID == id;
                var objects = DataBase.TablePressureLeakTestInfo.Select().Where(exp).GetEntity();
                if (objects != null)
                {
                    // Only ID and Content are copied into a new instance; the queried entity
                    // itself is not handed out.
                    return new DBPressureLeakTestInfo()
                    {
                        ID = objects.ID,
                        Content = objects.Content
                    };
                }
                return null;
            }
            catch (Exception ex)
            {
                // A query failure returns null, exactly as a missing row does, so callers cannot
                // tell the two apart.
                return null;
            }
        }
    }
}
