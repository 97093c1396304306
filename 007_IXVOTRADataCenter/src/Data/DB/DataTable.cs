using Dapper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 数据表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataTable<T>
    {
        /// <summary>
        /// Matched case-sensitively and together with its surrounding spaces, so a template that
        /// spells it "LIMIT" or lacks the spaces gets its placeholders appended at the end.
        /// </summary>
        private static readonly string LimitStr = " Limit ";
        private static readonly string DescStr = " desc ";
        private static readonly string WhereFormat = " /**where**/";
        private static readonly string OrderByFormat = " /**orderby**/";
        private static readonly string HavingFormat = " /**having**/";
        /// <summary>
        /// 数据库连接器
        /// </summary>
        private readonly DBConnection DBConnection;
        /// <summary>
        /// Sql 构建器
        /// </summary>
        public SqlBuilder sqlBuilder { get; private set; } = new SqlBuilder();

        /// <summary>
        /// 是否为Where增加条件查询
        /// </summary>
        public bool HasWhere { get; set; } = false;

        /// <summary>
        /// 是否为OrderBy增加条件查询
        /// </summary>
        public bool HasOrderBy { get; set; } = false;

        /// <summary>
        /// 是否为Having增加条件查询
        /// </summary>
        public bool HasHaving { get; set; } = false;

        /// <summary>
        /// 是否正序查找
        /// </summary>
        public bool IsAsc { get; set; } = true;

        /// <summary>
        /// sql模板 Limit
        /// </summary>
        public string Template { get; set; } = string.Empty;

        public DataTable(DBConnection dBConnection)
        {
            DBConnection = dBConnection;
        }

        /// <summary>
        /// 生成Sql
        /// </summary>
        /// <returns></returns>
        private string GetSql()
        {
            string baseTemplate = Template;
            if (HasWhere)
            {
                //如果有Limit 限制，则增加的条件插入在 Limit 之前；
                if (Template.Contains(LimitStr))
                {
                    Template = Template.Insert(Template.IndexOf(LimitStr), WhereFormat);
                }
                else
                {
                    Template += WhereFormat;
                }
            }

            if (HasOrderBy)
            {
                if (Template.Contains(LimitStr))
                {
                    Template = Template.Insert(Template.IndexOf(LimitStr), OrderByFormat);
                    if (!IsAsc)
                    {
                        Template = Template.Insert(Template.IndexOf(LimitStr), DescStr);
                    }
                }
                else
                {
                    Template += OrderByFormat;
                    if (!IsAsc)
                    {
                        Template += DescStr;
                    }
                }
            }

            if (HasHaving)
            {
                // HAVING goes just before the ORDER BY placeholder when there is one, otherwise
                // before the limit or at the end, so it follows any WHERE placeholder.
                if (HasOrderBy)
                {
                    Template = Template.Insert(Template.IndexOf(OrderByFormat), HavingFormat);
                }
                else if (Template.Contains(LimitStr))
                {
                    Template = Template.Insert(Template.IndexOf(LimitStr), HavingFormat);
                }
                else
                {
                    Template += HavingFormat;
                }
            }
            // Flags are reset before the template is expanded and Template is restored afterwards,
            // so the next call must set the flags again but reuses the base template.
            HasWhere = false;
            HasOrderBy = false;
            HasHaving = false;
            IsAsc = true;
            string rawSql = sqlBuilder.AddTemplate(Template).RawSql;
            Template = baseTemplate;
            return rawSql;
        }

        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <returns></returns>
        public IEnumerable<dynamic> GetList()
        {
            using (var connection = DBConnection.GetConnection())
            {
                connection.Open();
                string sql = GetSql();
                Console.WriteLine(sql);
                // Dapper's non-generic Query buffers results by default, so returning after the
                // connection is disposed still yields the rows. The Where values travel as the
                // builder's parameters.
                var result = connection.Query(sql, sqlBuilder.AddTemplate(sql).Parameters);
                // A fresh builder drops this query's clauses and parameters, so they do not carry
                // into the next query on this instance.
                sqlBuilder = new SqlBuilder();
                return result;
            }
        }

        /// <summary>
        /// 获取单条数据
        /// </summary>
        /// <returns></returns>
        public dynamic GetEntity()
        {
            using (var connection = DBConnection.GetConnection())
            {
                connection.Open();
                string sql = GetSql();
                Console.WriteLine(sql);
                // Returns the first row as a dynamic object, or null when nothing matches. All
                // matching rows are still read before the first one is taken.
                var result = connection.Query(sql, sqlBuilder.AddTemplate(sql).Parameters).FirstOrDefault();
                sqlBuilder = new SqlBuilder();
                return result;
            }
        }
    }
}
