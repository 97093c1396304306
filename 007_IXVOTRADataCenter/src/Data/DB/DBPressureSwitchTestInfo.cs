/*
 * Stores free-text pressure-switch test records in a SQLite table of the same name, keyed by a
 * 36-character ID. Inserts and deletes run Dapper commands on a fresh connection from
 * DataBase.DBConnection, which is disposed after each call. Lookup by ID goes through the
 * DataBase.TablePressureSwitchTestInfo query builder instead. Instance methods pass this or
 * this.ID to the static forms.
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
    public class DBPressureSwitchTestInfo
    {
        /// <summary>
        /// A length of 36 fits the Guid.ToString() value that Insert assigns when ID is empty.
        /// </summary>
        [DataColumnInfo("TEXT", 36, isNullable:false, isPrimaryKey:true)]
        public string ID { get; set; }

        /// <summary>
        /// Content has no length limit (0) and may be null.
        /// </summary>
        [DataColumnInfo("TEXT", 0, isNullable: true)]
        public string Content { get; set; }

        public int Insert()
        {
            return Insert(this);
        }

        public static int Insert(DBPressureSwitchTestInfo info)
        {
            // The new ID is set on the caller's object, so the key is known once the insert
            // returns.
            if (string.IsNullOrEmpty(info.ID)) info.ID = Guid.NewGuid().ToString();
            int count = 0;
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                count = connection.Execute("insert into " + "DBPressureSwitchTestInfo" +
                            "(" +
                            "ID, " +
                            "Content" +
                            ") values (" +
                            "@ID, " +
                            "@Content" +
                            ")", info);

            }
            return count;
        }

        public static int Insert(List<DBPressureSwitchTestInfo> infos)
        {
            // Missing IDs are filled for all elements before any row is written.
            infos.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.ID)) x.ID = Guid.NewGuid().ToString();
            });
            int count = 0;

            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                // Dapper runs the insert once per list element, and the returned count is the
                // total of rows added.
                count = connection.Execute("insert into " + "DBPressureSwitchTestInfo" +
                            "(" +
                            "ID, " +
                            "Content" +
                            ") values (" +
                            "@ID, " +
                            "@Content" +
                            ")",
                            infos);

            }
            return count;
        }

        public int Delete()
        {
            return Delete(this.ID);
        }

        /// <summary>
        /// The ID is bound as a parameter. An ID with no matching row deletes nothing and returns
        /// 0.
        /// </summary>
        public static int Delete(string id)
        {
            int count = 0;
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                count = connection.Execute("delete from " + "DBPressureSwitchTestInfo" +
                            " where ID = @ID", new { ID = id });

            }
            return count;
        }

        public static int DeleteAll()
        {
            int count = 0;
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();

                // There is no where clause, so this removes every row. The return value is how
                // many rows were deleted.
                count = connection.Execute("delete from " + "DBPressureSwitchTestInfo");
                        

            }
            return count;
        }
        public static DBPressureSwitchTestInfo GetByID(string id)
        {
            try
            {
                Expression<Func<DBPressureSwitchTestInfo, bool>> exp = x => x.ID == id;

                // GetEntity yields one matching entity, or null when no row has this ID.
                var objects = DataBase.TablePressureSwitchTestInfo.Select().Where(exp).GetEntity();
                
                if (objects!=null)
                {
                    // The fields are copied into a new instance rather than handing back the
                    // builder's object.
                    return new DBPressureSwitchTestInfo()
                    {
                        ID = objects.ID,
                        Content = objects.Content
                    };
                }
                return null;

            }
            catch (Exception ex)
            {
                // An exception also gives null, so a null result does not by itself mean the ID is
                // absent.
                return null;
            }
        }
    }
}
