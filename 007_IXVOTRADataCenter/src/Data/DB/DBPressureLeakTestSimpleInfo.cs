/*
 * Stores and reads pressure-leak test summary rows in a SQLite table of the same name, using
 * Dapper for writes and the DataBase.TablePressureLeakTestSimpleInfo query builder for counts and
 * paged reads. Each write or delete takes a fresh connection from DataBase.DBConnection and
 * disposes it before returning. Instance methods pass this to the static overloads, so both forms
 * behave alike. The column attributes carry each field's SQLite type, length and nullability, and
 * they mark ID as the primary key. UpdateOrInsert builds on Update and Insert: it tries the update
 * first and inserts only when no row changed.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace IXVOTRA.DataCenter.Data.DB
{
    [DataTableInfo]
    public class DBPressureLeakTestSimpleInfo
    {
        /// <summary>
        /// A length of 36 fits the default Guid.ToString() form that Insert assigns, such as
        /// 8-4-4-4-12 hex digits plus four hyphens.
        /// </summary>
        [DataColumnInfo("TEXT", 36, isNullable: false, isPrimaryKey: true)]
        public string ID { get; set; }

        [DataColumnInfo("TEXT", 32)]
        public string Name { get; set; }

        [DataColumnInfo("TEXT", 32, isNullable: true)]
        public string Operator { get; set; }

        /// <summary>
        /// Get sorts on these ticks in descending order, so the newest executions come first.
        /// </summary>
        [DataColumnInfo("INTEGER", 8)]
        public long ExecuteDateTimeTicks { get; set; }

        [DataColumnInfo("TEXT", 32, isNullable: true)]
        public string Model { get; set; }

        [DataColumnInfo("TEXT", 32, isNullable: true)]
        public string SN { get; set; }

        public int Insert()
        {
            return Insert(this);
        }

        /// <summary>
        /// Returns the number of rows inserted. A duplicate ID is left to the database's
        /// primary-key constraint.
        /// </summary>
        public static int Insert(DBPressureLeakTestSimpleInfo info)
        {
            // The generated ID is written back onto the caller's object, so the caller can use the
            // new key after the insert.
            if (string.IsNullOrEmpty (info.ID)) info.ID = Guid.NewGuid().ToString();
            int count = 0;
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                // Dapper binds each @name to the property of info with the same name.
                count = connection.Execute("insert into " + "DBPressureLeakTestSimpleInfo" +
                            "(" +
                            "ID, " +
                            "Name, " +
                            "Operator, " +
                            "ExecuteDateTimeTicks, " +
                            "Model, " +
                            "SN" +
                            ") values (" +
                            "@ID, " +
                            "@Name, " +
                            "@Operator, " +
                            "@ExecuteDateTimeTicks, " +
                            "@Model, " +
                            "@SN" +
                            ")", info);

            }

            return count;
        }

        public static int Insert(List<DBPressureLeakTestSimpleInfo> infos)
        {
            // IDs are filled in before the connection opens, so every element has a key before any
            // row is written.
            infos.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.ID)) x.ID = Guid.NewGuid().ToString();
            });
            int count = 0;

            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                // Given a list, Dapper runs the insert once per element and returns the summed row
                // count. For example, three items give 3.
                count = connection.Execute("insert into " + "DBPressureLeakTestSimpleInfo" +
                            "(" +
                            "ID, " +
                            "Name, " +
                            "Operator, " +
                            "ExecuteDateTimeTicks, " +
                            "Model, " +
                            "SN" +
                            ") values (" +
                            "@ID, " +
                            "@Name, " +
                            "@Operator, " +
                            "@ExecuteDateTimeTicks, " +
                            "@Model, " +
                            "@SN" +
                            ")",
                            infos);

            }


            return count;
        }

        public int Delete()
        {
            return Delete(this.ID);
        }

        public static int Delete(string id)
        {
            // The ID is wrapped in an expression so that deleting by ID goes through the general
            // expression-based Delete.
            Expression<Func<DBPressureLeakTestSimpleInfo, bool>> exp = 
                    x => x.ID == id;

            return Delete(exp);
        }

        public static int Delete(DBPressureLeakTestSimpleInfo info)
        {
            return Delete(info.ID);
        }

        /// <summary>
        /// 根据表达式删除符合条件的记录
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static int Delete(Expression<Func<DBPressureLeakTestSimpleInfo, bool>> expression)
        {
            int count = 0;
            // Only a single binary comparison whose left side is a property is accepted. Other
            // shapes fail these casts with InvalidCastException.
            BinaryExpression body = (BinaryExpression)expression.Body;
            MemberExpression left = (MemberExpression)body.Left;
            string symbol = body.NodeType.ToSqlSymbol();
            // When the operator has no SQL equivalent, nothing is deleted and 0 is returned
            // without opening a connection.
            if (string.IsNullOrEmpty(symbol)) return count;
            // The right side becomes a concrete value. A null value is written into the SQL as the
            // literal NULL, and any other value is bound as @Value. For example, Delete("abc")
            // gives "where ID {symbol} @Value" with Value = "abc".
            object parameter2 = body.Right.Evaluate();
            string text = ((parameter2 == null) ? "NULL" : "@Value");
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();
                // The column name comes from the property name, and the value itself is never
                // spliced into the SQL text.
                string querySql = $"delete from DBPressureLeakTestSimpleInfo where {left.Member.Name} {symbol} {text}";

                count = connection.Execute(querySql, new { Value = parameter2 });

            }
            return count;
        }

        public int Update()
        {
            return Update(this);
        }

        public static int Update(DBPressureLeakTestSimpleInfo info)
        {
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                // Every non-key column of the row with this ID is overwritten. The result is 0
                // when no such row exists. Dapper opens the closed connection itself.
                int count = connection.Execute("update DBPressureLeakTestSimpleInfo set " +
                    "Name=@Name, " +
                    "Operator = @Operator, " +
                    "ExecuteDateTimeTicks = @ExecuteDateTimeTicks, " +
                    "Model = @Model, " +
                    "SN = @SN " +
                    "where ID=@ID", info);

                return count;
            }
                
            
        }

        public void UpdateOrInsert()
        {
            // The row count from the static overload is dropped here.
            UpdateOrInsert(this);
        }

        /// <summary>
        /// 如果info.ID为空，则返回0表示没有修改成功
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int UpdateOrInsert(DBPressureLeakTestSimpleInfo info)
        {
            // An empty ID cannot match a row, so nothing is written.
            if (string.IsNullOrEmpty(info.ID)) return 0;
            int count = Update(info);
            // Zero updated rows means no row has this ID. Insert keeps the existing non-empty ID
            // rather than generating one.
            if (count == 0)
            {
                return Insert(info);
            }
            return count;
        }

        public static int GetCount()
        {
            try
            {
                // Any exception is turned into 0, so callers cannot tell an empty table from a
                // failed query.
                return (int)DataBase.TablePressureLeakTestSimpleInfo.Count().GetEntity().Count;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public static List<DBPressureLeakTestSimpleInfo> Get(int pageIndexFromZero, int rowNumber)
        {
            try
            {
                List<DBPressureLeakTestSimpleInfo> list = new List<DBPressureLeakTestSimpleInfo>();
                // The zero-based page index and the row count go to Select, and the rows are
                // ordered by ExecuteDateTimeTicks, newest first.
                var objects = DataBase.TablePressureLeakTestSimpleInfo
                                                .Select(pageIndexFromZero, rowNumber)
                                                .OrderByDesc(x => x.ExecuteDateTimeTicks)
                                                .GetList();

                    // The lambda always returns false, so Any visits every element and acts as a
                    // loop that copies each row into a new instance. A null result leaves the list
                    // empty.
                    objects?.Any(x => {
                        list.Add(new DBPressureLeakTestSimpleInfo()
                        {
                            ID = x.ID,
                            Name = x.Name,
                            Operator = x.Operator,
                            ExecuteDateTimeTicks = x.ExecuteDateTimeTicks,
                            Model = x.Model,
                            SN = x.SN
                        });
                        return false;
                    });
                return list;
            }
            catch (Exception ex)
            {
                // A failure returns null, while no rows returns an empty list, so callers must
                // handle both.
                return null;
            }
        }
    }
}
