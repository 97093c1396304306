/*
 * Stores summary rows for pressure-switch tests in a SQLite table and supplies insert, delete,
 * update, count and paged-read helpers for them. Instance methods forward to static overloads.
 * Each static write opens its own connection from DataBase.DBConnection and runs parameterized SQL
 * through Dapper. Inserts give a missing ID a new GUID first, and UpdateOrInsert tries an update
 * and inserts only when no row matched. Counting and paging go through
 * DataBase.TablePressureSwitchTestSimpleInfo and turn any exception into 0 or null.
 */
using Dapper;
using Microsoft.Data.Sqlite;


using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace IXVOTRA.DataCenter.Data.DB
{
    [DataTableInfo()]
    public class DBPressureSwitchTestSimpleInfo
    {
        /// <summary>
        /// Sized for the 36-character GUID string that Insert generates when ID is empty.
        /// </summary>
        [DataColumnInfo("TEXT", 36, false, true, false)]
        public string ID { get; set; }

        [DataColumnInfo("TEXT", 32, false, false, false)]
        public string Name { get; set; }

        [DataColumnInfo("TEXT", 32, true, false, false)]
        public string Operator { get; set; }

        /// <summary>
        /// Get sorts on this value in descending order, so larger tick counts come first.
        /// </summary>
        [DataColumnInfo("INTEGER", 8, false, false, false)]
        public long ExecuteDateTimeTicks { get; set; }

        [DataColumnInfo("TEXT", 32, true, false, false)]
        public string Model { get; set; }

        [DataColumnInfo("TEXT", 32, true, false, false)]
        public string SN { get; set; }

        public int Insert()
        {
            return Insert(this);
        }

        public static int Insert(DBPressureSwitchTestSimpleInfo info)
        {
            // The generated ID is written back onto the passed object, so the caller can see which
            // key was stored.
            if (string.IsNullOrEmpty(info.ID))
                info.ID = System.Guid.NewGuid().ToString();

            int ret = 0;
            using (SqliteConnection conn = DataBase.DBConnection.GetConnection())
            {
                conn.Open();
                ret = conn.Execute($"insert into DBPressureSwitchTestSimpleInfo(ID, Name, Operator, ExecuteDateTimeTicks, Model, SN) values (@ID, @Name, @Operator, @ExecuteDateTimeTicks, @Model, @SN)", info);
            }

            return ret;
        }

        public static int Insert(List<DBPressureSwitchTestSimpleInfo> infos)
        {
            // IDs are filled in before the connection opens. Dapper runs the insert once per
            // element and returns the summed row count, so three items give 3 and an empty list
            // gives 0.
            infos.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.ID))
                    x.ID = System.Guid.NewGuid().ToString();
            });

            int ret = 0;
            using (SqliteConnection conn = DataBase.DBConnection.GetConnection())
            {
                conn.Open();
                ret = conn.Execute($"insert into DBPressureSwitchTestSimpleInfo(ID, Name, Operator, ExecuteDateTimeTicks, Model, SN) values (@ID, @Name, @Operator, @ExecuteDateTimeTicks, @Model, @SN)", infos);
            }

            return ret;
        }

        public int Delete()
        {
            return Delete(this.ID);
        }

        public static int Delete(string id)
        {
            return Delete(x => x.ID == id);
        }

        public static int Delete(DBPressureSwitchTestSimpleInfo info)
        {
            return Delete(info.ID);
        }

        public static int Delete(Expression<Func<DBPressureSwitchTestSimpleInfo, bool>> expression)
        {
            int ret = 0;

            // The predicate must be one binary comparison with a member on its left, such as x =>
            // x.ID == id. Any other shape throws InvalidCastException from these casts. The member
            // name becomes the column name.
            BinaryExpression bin = (BinaryExpression)expression.Body;

            MemberExpression left = (MemberExpression)bin.Left;

            string symbol = bin.NodeType.ToSqlSymbol();

            // An operator with no SQL symbol deletes nothing and returns 0.
            if (string.IsNullOrEmpty(symbol))
                return ret;

            object val = bin.Right.Evaluate();

            string right;
            object param = null;
            // A null value becomes the literal NULL, and a string is bound as @value. Any other
            // value, such as a long, is written into the SQL text through ToString.
            if (val == null)
                right = "NULL";
            else if (val is string)
            {
                right = "@value";
                param = new { value = val };
            }
            else
                right = val.ToString();

            using (SqliteConnection conn = DataBase.DBConnection.GetConnection())
            {
                conn.Open();

                string express = $"delete from DBPressureSwitchTestSimpleInfo where {left.Member.Name} {symbol} {right}";
                ret = conn.Execute(express, param);
            }

            return ret;
        }

        public int Update()
        {
            return Update(this);
        }

        public static int Update(DBPressureSwitchTestSimpleInfo info)
        {
            using (SqliteConnection conn = DataBase.DBConnection.GetConnection())
            {
                // Dapper opens the closed connection itself. Null text fields are stored as empty
                // strings, so updated rows hold "" where Insert would store NULL. The result is 0
                // when no row has this ID.
                return conn.Execute(
                    "update DBPressureSwitchTestSimpleInfo set Name=@Name, Operator = @Operator, ExecuteDateTimeTicks = @ExecuteDateTimeTicks, Model = @Model, SN = @SN where ID=@ID",
                    new
                    {
                        Name = info.Name ?? string.Empty,
                        Operator = info.Operator ?? string.Empty,
                        info.ExecuteDateTimeTicks,
                        Model = info.Model ?? string.Empty,
                        SN = info.SN ?? string.Empty,
                        ID = info.ID ?? string.Empty
                    });
            }
        }

        /// <summary>
        /// The affected-row count from the static overload is discarded.
        /// </summary>
        public void UpdateOrInsert()
        {
            UpdateOrInsert(this);
        }

        public static int UpdateOrInsert(DBPressureSwitchTestSimpleInfo info)
        {
            // Unlike Insert, an empty ID writes nothing and returns 0 instead of generating a key.
            if (string.IsNullOrEmpty(info.ID))
                return 0;

            int ret = Update(info);
            if (ret == 0)
                return Insert(info);
            else
                return ret;
        }

        public static int GetCount()
        {
            try
            {
                // Any failure is reported as 0, which cannot be told apart from an empty table.
                return (int)DataBase.TablePressureSwitchTestSimpleInfo.Count().GetEntity().Count;
            }
            catch
            {
                return 0;
            }
        }

        public static List<DBPressureSwitchTestSimpleInfo> Get(int pageIndexFromZero, int rowNumber)
        {
            try
            {
                List<DBPressureSwitchTestSimpleInfo> ret = new List<DBPressureSwitchTestSimpleInfo>();
                DataBase.TablePressureSwitchTestSimpleInfo
                    .Select(pageIndexFromZero, rowNumber)
                    .OrderByDesc(x => x.ExecuteDateTimeTicks)
                    .GetList()
                    ?
                    .Any(x =>
                    {
                        ret.Add(new DBPressureSwitchTestSimpleInfo()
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

                return ret;
            }
            catch
            {
                // Null means the query failed, while an empty list means no rows, so callers must
                // check for null.
                return null;
            }
        }
    }
}
