/*
 * Marks a class as a database table and names the DataSource whose file holds it; the
 * parameterless form picks Main. DataBase.InitializeDataTables reads it to choose the connection.
 */
using System;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 数据表属性 表明信息
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DataTableInfoAttribute : Attribute
    {
        /// <summary>
        /// 表所属数据源
        /// </summary>
        public DataSource DataSource { get; set; }
        public DataTableInfoAttribute() : this(DataSource.Main)
        {
        }

        public DataTableInfoAttribute(DataSource dataSource)
        {
            DataSource = dataSource;
        }
    }
}
