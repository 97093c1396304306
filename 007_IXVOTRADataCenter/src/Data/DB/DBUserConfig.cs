/*
 * Stores key/value settings as text in one table, with static create, update and delete helpers
 * and JSON and string wrappers on top. Every write goes through the shared DataBase.DBConnection,
 * so each call holds that connection's mutex until its using block ends. UpdateOrInsert tries an
 * update first and falls back to an insert when no row matched. GetByKey reads through the
 * DataTable query chain, and the read helpers swallow exceptions, returning null, default or an
 * empty string instead.
 */
using Dapper;
using IXVOTRA.DataCenter.Data.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace IXVOTRA.DataCenter.Data.DB
{
    [DataTableInfo]
    public class DBUserConfig
    {
        /// <summary>
        /// Key is the primary key and is not nullable; Value may be null.
        /// </summary>
        [DataColumnInfo("TEXT", 0, false, true, false)]
        public string Key { get; set; }

        [DataColumnInfo("TEXT", 0, true, false, false)]
        public string Value { get; set; }

        public int Insert()
        {
            return Insert(this);
        }

        /// <summary>
        /// 插入一条用户配置数据
        /// </summary>
        /// <param name="info"></param>
        public static int Insert(DBUserConfig info)
        {
            var affect = 0;
            using (var db = DataBase.DBConnection.GetConnection())
            {
                db.Open();
                // Dapper binds @Key and @Value from the properties of the same name on info.
                affect = db.Execute($"insert into DBUserConfig(Key, Value) values (@Key, @Value)", info);
            }
            return affect;
        }

        /// <summary>
        /// 插入一组用户配置数据
        /// </summary>
        /// <param name="infos"></param>
        public static int Insert(List<DBUserConfig> infos)
        {
            var affect = 0;
            using (var db = DataBase.DBConnection.GetConnection())
            {
                db.Open();
                // Given a list, Dapper runs the insert once per element and returns the total row
                // count; an empty list runs nothing and returns 0.
                affect = db.Execute($"insert into DBUserConfig(Key, Value) values (@Key, @Value)", infos);
            }
            return affect;
        }

        public int Delete()
        {
            return Delete(Key);
        }

        /// <summary>
        /// 根据主键删除一条数据
        /// </summary>
        /// <param name="key">主键</param>
        public static int Delete(string key)
        {
            // The captured key becomes a field access on a closure object, which Evaluate reads to
            // get its current value before the SQL is built.
            return Delete(x => x.Key == key);
        }

        public static int Delete(DBUserConfig info)
        {
            return Delete(info.Key);
        }

        public static int Delete(Expression<Func<DBUserConfig, bool>> expression)
        {
            var affect = 0;
            // Only a single comparison of a property against a value is accepted; any other body
            // shape fails these casts with an InvalidCastException.
            BinaryExpression b = (BinaryExpression)expression.Body;
            MemberExpression left = (MemberExpression)b.Left;
            var temp = b.NodeType.ToSqlSymbol();
            // An operator with no SQL symbol returns 0 without opening a connection.
            if (string.IsNullOrEmpty(temp))
                return affect;

            var result = b.Right.Evaluate();
            var parameters = new DynamicParameters();
            string right;
            if (result is null)
                right = "NULL";
            else
            {
                right = "@deleteValue";
                parameters.Add("deleteValue", result);
            }

            using (var db = DataBase.DBConnection.GetConnection())
            {
                db.Open();
                // Example: Delete("theme") builds "delete from DBUserConfig where Key =
                // @deleteValue" and binds deleteValue to "theme".
                var sql = $"delete from DBUserConfig where {left.Member.Name} {temp} {right}";
                affect = db.Execute(sql, parameters);
            }
            return affect;
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int Update()
        {
            return Update(this);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public static int Update(DBUserConfig info)
        {
            // 注意 Value 是关键词 所以sql语句 = = = = 符号两边加两对空格
            using (var db = DataBase.DBConnection.GetConnection())
                return db.Execute("update DBUserConfig set Value = @Value where Key=@Key", info);
        }


        /// <summary>
        /// 更新或者插入一条用户配置数据
        /// </summary>
        public void UpdateOrInsert()
        {
            // The row count returned by the static version is discarded here.
            UpdateOrInsert(this);
        }

        /// <summary>
        /// 更新或者插入一条数据
        /// </summary>
        public static int UpdateOrInsert(DBUserConfig info)
        {
            // A null or empty Key skips the update and goes straight to the insert. Otherwise, 0
            // updated rows means the key is new: the first save of a key inserts a row, and later
            // saves update it.
            var affect = 0;
            if (!string.IsNullOrEmpty(info.Key))
                affect = Update(info);

            if (affect == 0)
                return Insert(info);
            else
                return affect;
        }

        public static DBUserConfig GetByKey(string key)
        {
            try
            {
                // Queries DBUserConfig with a parameterised Key comparison and maps the first
                // match. Any exception along the way ends in a null return.
                var userConfigEntity = DataBase.TableUserConfig.Select().Where(x => x.Key == key).GetEntity();
                if (userConfigEntity is not null)
                {
                    // The values go into a new DBUserConfig object, which is what the caller
                    // receives.
                    return new DBUserConfig() { Key = userConfigEntity.Key, Value = userConfigEntity.Value };
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取最后一次的压力开关寿命测试信息
        /// </summary>
        public const string PRESSURE_SWITCH_RUN_INFO_LAST_KEY = "PressureSwitchRunInfoLast";
        /// <summary>
        /// 获取最后一次的压力开关元件信息
        /// </summary>
        public const string PRESSURE_SWITCH_SAVE_INFO_LAST_KEY = "PressureSwitchSaveInfoLast";
        /// <summary>
        /// 压力开关的自定义精度
        /// </summary>
        public const string PRESSURE_SWITCH_CUSTOM_ACCURACY_KEY = "PressureSwitchCustomAccuracy";

        /// <summary>
        /// 获取最后一次的压力泄漏寿命测试信息
        /// </summary>
        public const string PRESSURE_LEAK_RUN_INFO_LAST_KEY = "PressureLeakRunInfoLast";
        /// <summary>
        /// 获取最后一次的压力泄漏元件信息
        /// </summary>
        public const string PRESSURE_LEAK_SAVE_INFO_LAST_KEY = "PressureLeakSaveInfoLast";

        /// <summary>
        /// 程序运行日志信息
        /// </summary>
        public const string PROGRAM_LOG_INFO_LAST_KEY = "ProgramLogInfoLast";

        public static T GetByKey_Json<T>(string key)
        {
            try
            {
                var entity = GetByKey(key);
                if (entity is not null)
                {
                    // A missing key, a null Value and malformed JSON all end as default(T), for
                    // example null for classes and 0 for int, so callers cannot tell these cases
                    // apart.
                    return JsonConvert.DeserializeObject<T>(entity.Value);
                }
            }
            catch
            {
            }
            return default;
        }

        public static bool UpdateOrInsert_Json(string key, object value)
        {
            try
            {
                DBUserConfig dBUserConfig = new DBUserConfig()
                {
                    Key = key,
                    Value = JsonConvert.SerializeObject(value),
                };
                dBUserConfig.UpdateOrInsert();
                // Returns true whenever no exception was thrown; the number of affected rows is
                // not checked.
                return true;
            }
            catch 
            {
                return false;
            }
        }

        public static string GetByKey_String(string key)
        {
            try
            {
                var entity = GetByKey(key);
                if (entity is not null)
                {
                    return entity.Value;
                }
            }
            catch
            {

            }
            // A missing key or a failed read gives string.Empty, while a stored null Value is
            // returned as null.
            return string.Empty;
        }

        public static bool UpdateOrInsert_String(string key, string value)
        {
            try
            {
                DBUserConfig dBUserConfig = new DBUserConfig()
                {
                    Key = key,
                    Value = value,
                };
                dBUserConfig.UpdateOrInsert();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
