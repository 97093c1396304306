/*
 * Stores program log entries and reads them back through the program-log database connection.
 * Inserts, updates and deletes run as Dapper SQL built with nameof, so table and column names
 * follow the class and property names and values are bound as named parameters. Reads go through
 * the DataBase.TableProgramLogInfo query builder, sorted newest first by DateTimeTicks, and each
 * row is copied into a new instance. UpdateOrInsert tries Update first and falls back to Insert.
 * Read methods catch every exception: counts then return 0 and lists return null, while a null
 * query result gives an empty list.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 程序日志
    /// </summary>
    [DataTableInfo(DataSource.ProgramLog)]
    public class DBProgramLogInfo
    {
        /// <summary>
        /// ID -不赋值自动生成GUID
        /// </summary>
        [DataColumnInfo("TEXT", 36, false, true, false)]
        public string ID { get; set; }

        /// <summary>
        /// 程序名称 -不可NULL
        /// </summary>
        [DataColumnInfo("TEXT", 36, true, false, false)]
        public string Name { get; set; }

        /// <summary>
        /// 程序类型
        /// </summary>
        [DataColumnInfo("TEXT", 32, false, false, false)]
        public string Type { get; set; }

        /// <summary>
        /// 日志Level
        /// </summary>
        [DataColumnInfo("TEXT", 32, false, false, false)]
        public string Level { get; set; }

        /// <summary>
        /// 日志内容
        /// </summary>
        [DataColumnInfo("TEXT", 32, true, false, false)]
        public string Content { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        [DataColumnInfo("INTEGER", 8, false, false, false)]
        public long DateTimeTicks { get; set; }

        /// <summary>
        /// 插入单条
        /// </summary>
        public int Insert()
        {
            // The same reference is passed on, so an ID generated inside the static Insert is
            // written back onto this object.
            return Insert(this);
        }

        /// <summary>
        /// 插入单条
        /// </summary>
        public static int Insert(DBProgramLogInfo info)
        {
            // A null or empty ID gets a new GUID string, 36 characters long, which matches the
            // declared width of the ID column; the caller's object keeps it.
            if (string.IsNullOrEmpty(info.ID))
                info.ID = Guid.NewGuid().ToString();
            int res = 0;
            using (var dbConnect = DataBase.DBConnection_ProgramLog.GetConnection())
            {
                dbConnect.Open();
                // Dapper fills each @Name style placeholder from the property of the same name on
                // info and returns the affected row count, 1 for a stored row.
                res = dbConnect.Execute($@"insert into {nameof(DBProgramLogInfo)}({nameof(ID)}, {nameof(Name)}, {nameof(Type)}, {nameof(Level)}, {nameof(Content)}, {nameof(DateTimeTicks)}) values (@{nameof(ID)}, @{nameof(Name)}, @{nameof(Type)}, @{nameof(Level)}, @{nameof(Content)}, @{nameof(DateTimeTicks)})", info);
            }
            return res;
        }

        /// <summary>
        /// 插入多条
        /// </summary>
        public static int Insert(List<DBProgramLogInfo> infos)
        {
            // Every item gets its key before the connection opens; a null list throws here, before
            // any database work.
            infos.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.ID))
                    x.ID = Guid.NewGuid().ToString();
            });
            int res = 0;
            using (var dbConnect = DataBase.DBConnection_ProgramLog.GetConnection())
            {
                dbConnect.Open();
                // Given a list, Dapper runs the statement once per element and adds up the
                // affected rows, so three entries normally return 3.
                res = dbConnect.Execute($@"insert into {nameof(DBProgramLogInfo)}({nameof(ID)}, {nameof(Name)}, {nameof(Type)}, {nameof(Level)}, {nameof(Content)}, {nameof(DateTimeTicks)}) values (@{nameof(ID)}, @{nameof(Name)}, @{nameof(Type)}, @{nameof(Level)}, @{nameof(Content)}, @{nameof(DateTimeTicks)})", infos);
            }
            return res;
        }

        /// <summary>
        /// 删除单条
        /// </summary>
        public int Delete()
        {
            // Goes through Delete(string), which turns the ID into an expression for the
            // expression-based Delete.
            return Delete(ID);
        }

        /// <summary>
        /// 删除单条
        /// </summary>
        public static int Delete(string id)
        {
            // The captured id reaches the SQL through the closure that Evaluate reads on the
            // right-hand side of the comparison.
            return Delete(x => x.ID == id);
        }

        /// <summary>
        /// 删除多条
        /// </summary>
        public static int DeleteByName(string name)
        {
            int res = 0;
            using (var dbConnect = DataBase.DBConnection_ProgramLog.GetConnection())
            {
                dbConnect.Open();
                // The anonymous object's name property binds to @name, so every row with that
                // program name is removed and the count is returned.
                res = dbConnect.Execute($"delete from {nameof(DBProgramLogInfo)} where {nameof(Name)} = @name", new { name });
            }
            return res;
        }

        /// <summary>
        /// 删除单条
        /// </summary>
        public static int Delete(DBProgramLogInfo info)
        {
            return Delete(info.ID);
        }

        /// <summary>
        /// 删除多条
        /// </summary>
        public static int Delete(System.Linq.Expressions.Expression<Func<DBProgramLogInfo, bool>> expression)
        {
            int res = 0;
            // The expression must be a single comparison with a property access on its left, like
            // x.Level == "Error"; a combined condition or a constant on the left fails these casts
            // with InvalidCastException.
            var binaryExpression = (System.Linq.Expressions.BinaryExpression)expression.Body;
            var memberExpression = (System.Linq.Expressions.MemberExpression)binaryExpression.Left;
            // If ToSqlSymbol has no SQL operator for this node type, the method returns 0 before
            // any connection is opened.
            var symbol = DataBaseExtensions.ToSqlSymbol(binaryExpression.NodeType);
            if (string.IsNullOrEmpty(symbol))
                return res;
            // The right-hand side is evaluated to a plain value here, so closures and method calls
            // are resolved before any SQL is built.
            var value = DataBaseExtensions.Evaluate(binaryExpression.Right);
            // A null value goes into the SQL as the literal NULL; anything else is bound as
            // @value. For x => x.ID == "abc" the text ends in "ID <symbol> @value" with value
            // "abc".
            string valueStr = value == null ? "NULL" : "@value";
            using (var dbConnect = DataBase.DBConnection_ProgramLog.GetConnection())
            {
                dbConnect.Open();
                // The column name is the property's member name, so this works only while property
                // names equal column names.
                string sql = $"delete from {nameof(DBProgramLogInfo)} where {memberExpression.Member.Name} {symbol} {valueStr}";
                res = dbConnect.Execute(sql, new { value });
            }
            return res;
        }

        /// <summary>
        /// 更新单条
        /// </summary>
        public int Update()
        {
            return Update(this);
        }

        /// <summary>
        /// 更新单条
        /// </summary>
        public static int Update(DBProgramLogInfo info)
        {
            using (var dbConnect = DataBase.DBConnection_ProgramLog.GetConnection())
            {
                // ID is the key and is never changed; every other column is overwritten, nulls
                // included. When no row has that ID the result is 0, which UpdateOrInsert relies
                // on.
                return dbConnect.Execute($"update {nameof(DBProgramLogInfo)} set {nameof(Name)}=@{nameof(Name)}, {nameof(Type)}=@{nameof(Type)}, {nameof(Level)} = @{nameof(Level)}, {nameof(Content)} = @{nameof(Content)}, {nameof(DateTimeTicks)} = @{nameof(DateTimeTicks)} where {nameof(ID)}=@{nameof(ID)}", info);
            }
        }

        /// <summary>
        /// 更新or插入单条
        /// </summary>
        public void UpdateOrInsert()
        {
            // The row count from the static overload is discarded.
            UpdateOrInsert(this);
        }

        /// <summary>
        /// 更新or插入单条
        /// </summary>
        public static int UpdateOrInsert(DBProgramLogInfo info)
        {
            // Unlike Insert, no ID is generated here: an entry without an ID is neither updated
            // nor inserted, and 0 is returned.
            if (string.IsNullOrEmpty(info.ID)) return 0;
            int res = Update(info);
            // Zero updated rows means no row has this ID, so it is inserted under that same ID;
            // the update and the insert use separate connections.
            if (res == 0)
                return Insert(info);
            return res;
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        public static int GetCount()
        {
            try
            {
                // Any exception yields 0, the same result as an empty table.
                return (int)DataBase.TableProgramLogInfo.Count().GetEntity().Count;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        public static int GetCountByTypeAndLevel(string type, string level)
        {
            try
            {
                // The two Where calls together keep only rows that match both the type and the
                // level.
                return (int)DataBase.TableProgramLogInfo.Where(x => x.Type == type).Where(x => x.Level == level).Count().GetEntity().Count;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 获取分页
        /// </summary>
        public static List<DBProgramLogInfo> Get(int pageIndexFromZero, int rowNumber)
        {
            try
            {
                List<DBProgramLogInfo> result = new List<DBProgramLogInfo>();
                // The paging arguments go to Select, and the page is ordered newest first by
                // DateTimeTicks.
                var queryList = DataBase.TableProgramLogInfo.Select(pageIndexFromZero, rowNumber).OrderByDesc(x => x.DateTimeTicks).GetList();
                if (queryList == null) return result;
                // The lambda always returns false, so Any never stops early and visits every row
                // like a foreach.
                queryList.Any(x =>
                {
                    result.Add(new DBProgramLogInfo()
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Type = x.Type,
                        Level = x.Level,
                        Content = x.Content,
                        DateTimeTicks = x.DateTimeTicks,
                    });
                    return false;
                });
                return result;
            }
            catch
            {
                // Failure returns null but an empty query returns an empty list, so callers have
                // to handle both.
                return null;
            }
        }

        /// <summary>
        /// 获取实例 - 根据Name type
        /// </summary>
        public static List<DBProgramLogInfo> GetByNameAndType(string name, string type = "UI")
        {
            try
            {
                List<DBProgramLogInfo> result = new List<DBProgramLogInfo>();
                // With no type given, only entries of type "UI" are returned, newest first.
                var queryList = DataBase.TableProgramLogInfo.Select().Where(x => x.Type == type).Where(x => x.Name == name).OrderByDesc(x => x.DateTimeTicks).GetList();
                if (queryList == null) return result;
                queryList.Any(x =>
                {
                    result.Add(new DBProgramLogInfo()
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Type = x.Type,
                        Level = x.Level,
                        Content = x.Content,
                        DateTimeTicks = x.DateTimeTicks,
                    });
                    return false;
                });
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取实例 - 根据type
        /// </summary>
        public static List<DBProgramLogInfo> GetByType(string type)
        {
            try
            {
                List<DBProgramLogInfo> result = new List<DBProgramLogInfo>();
                // Same copy pattern as GetByNameAndType, filtered only by Type.
                var queryList = DataBase.TableProgramLogInfo.Select().Where(x => x.Type == type).OrderByDesc(x => x.DateTimeTicks).GetList();
                if (queryList == null) return result;
                queryList.Any(x =>
                {
                    result.Add(new DBProgramLogInfo()
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Type = x.Type,
                        Level = x.Level,
                        Content = x.Content,
                        DateTimeTicks = x.DateTimeTicks,
                    });
                    return false;
                });
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取实例 - 根据type level
        /// </summary>
        public static List<DBProgramLogInfo> GetByTypeAndLevel(string type, string level)
        {
            try
            {
                List<DBProgramLogInfo> result = new List<DBProgramLogInfo>();
                // Type and level filters both apply, matching the conditions
                // GetCountByTypeAndLevel counts.
                var queryList = DataBase.TableProgramLogInfo.Select().Where(x => x.Type == type).Where(x => x.Level == level).OrderByDesc(x => x.DateTimeTicks).GetList();
                if (queryList == null) return result;
                queryList.Any(x =>
                {
                    result.Add(new DBProgramLogInfo()
                    {
                        ID = x.ID,
                        Name = x.Name,
                        Type = x.Type,
                        Level = x.Level,
                        Content = x.Content,
                        DateTimeTicks = x.DateTimeTicks,
                    });
                    return false;
                });
                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}
