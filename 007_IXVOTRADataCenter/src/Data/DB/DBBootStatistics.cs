/*
 * Maps the boot statistics table, one row per boot with its tick count. Insert gives each record
 * that lacks an ID a new GUID and passes the whole list to Dapper. Dapper runs the insert once per
 * item, and Insert returns the total number of rows affected.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 开机统计：每次开机一条记录
    /// </summary>
    [DataTableInfo]
    public class DBBootStatistics
    {
        [DataColumnInfo("TEXT", 36, isNullable: false, isPrimaryKey: true)]
        public string ID { get; set; }

        [DataColumnInfo("INTEGER", 8, isNullable: false)]
        public long BootDateTimeTicks { get; set; }

        public static int Insert(List<DBBootStatistics> infos)
        {
            infos.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.ID)) x.ID = Guid.NewGuid().ToString();
            });
            using (SqliteConnection connection = DataBase.DBConnection.GetConnection())
            {
                connection.Open();
                return connection.Execute("insert into DBBootStatistics(ID, BootDateTimeTicks) values (@ID, @BootDateTimeTicks)", infos);
            }
        }
    }
}
