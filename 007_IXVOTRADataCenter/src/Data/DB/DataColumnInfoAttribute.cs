/*
 * ColumnType names the SQLite storage types. DataColumnInfoAttribute records one property's column
 * definition, and GetColumnInfo renders it as the SQL fragment that DataBase.InitDataTable places
 * after the column name.
 */
using System;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// SQLite数据类型
    /// </summary>
    public class ColumnType
    {
        /// <summary>
        /// 文本
        /// </summary>
        public const string TypeText = "TEXT";
        /// <summary>
        /// 浮点型
        /// </summary>
        public const string TypeReal = "REAL";
        /// <summary>
        /// 整型
        /// </summary>
        public const string TypeInteger = "INTEGER";
        /// <summary>
        /// 二进制
        /// </summary>
        public const string TypeBlob = "BLOB";
    }

    /// <summary>
    /// 列属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DataColumnInfoAttribute : Attribute
    {
        /// <summary>
        /// 属性类型
        /// </summary>
        private string columnType;
        /// <summary>
        /// 列大小
        /// </summary>
        private int columnSize;

        /// <summary>
        /// 是否是主键
        /// </summary>
        private bool isPrimaryKey;

        /// <summary>
        /// 是否可空
        /// </summary>
        private bool isNullable;

        /// <summary>
        /// 是否自动递增
        /// </summary>
        private bool isAutoIncrement;

        /// <summary>
        /// With only a type given, the column is NOT NULL, not a key and not auto-incremented,
        /// because isNullable defaults to false.
        /// </summary>
        public DataColumnInfoAttribute(string columnType, int columnSize = 0, bool isNullable = false, bool isPrimaryKey = false, bool isAutoIncrement = false)
        {
            this.columnType = columnType;
            this.columnSize = columnSize;
            this.isPrimaryKey = isPrimaryKey;
            this.isNullable = isNullable;
            this.isAutoIncrement = isAutoIncrement;
        }

        /// <summary>
        /// 获取列属性
        /// </summary>
        /// <returns></returns>
        public string GetColumnInfo()
        {
            // Parts are added in a fixed order: type, size, PRIMARY KEY, AUTOINCREMENT, NOT NULL.
            // Example: ("TEXT", 36, isPrimaryKey: true) yields "TEXT(36) PRIMARY KEY NOT NULL",
            // and a size of zero or less is left out.
            string typeStr = columnType;
            if (columnSize > 0)
                typeStr += $"({columnSize})";
            if (isPrimaryKey)
                typeStr += " PRIMARY KEY";
            // SQLite accepts AUTOINCREMENT only on an INTEGER PRIMARY KEY column, so this flag
            // also needs TypeInteger and isPrimaryKey.
            if (isAutoIncrement)
                typeStr += " AUTOINCREMENT";
            if (!isNullable)
                typeStr += " NOT NULL";
            return typeStr;
        }
    }
}
