using Dapper;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using System;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 标记类是数据表
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataTableInfoAttribute : Attribute
    {
    }

    /// <summary>
    /// 将类属性标记为数据库的列
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DataColumnInfoAttribute : Attribute
    {
        /// <summary>
        /// 设置数据表为主键
        /// </summary>
        /// <param name="sQLiteType">类型，统一使用“TEXT。TEXT主要用于字符串。”</param>
        /// <param name="length">0是省略长度</param>
        /// <param name="isNull">是否为NULL</param>
        /// <param name="isPrimary">是否为主键</param>
        /// <param name="isAutoincrement">是否AI</param>
        public DataColumnInfoAttribute(string sQLiteType, int length, bool isNull, bool isPrimary, bool isAutoincrement)
        {
            SQLiteType = sQLiteType;
            // Zero means no length is written in the column type.
            Length = length;
            IsNull = isNull;
            IsPrimary = isPrimary;
            IsAutoincrement = isAutoincrement;
        }

        /// <summary>
        /// SQLite类型，统一使用“TEXT。TEXT主要用于字符串。”
        /// </summary>
        public string SQLiteType { get; }
        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; } = 0;
        /// <summary>
        /// 是否允许为NULL
        /// </summary>
        public bool IsNull { get; } = false;
        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool IsPrimary { get; } = false;
        /// <summary>
        /// 是否是AI（注意：一张表只能有一个）
        /// </summary>
        public bool IsAutoincrement { get; } = false;
    }
}
