/*
 * Fills a SQL template from clauses collected by Where and OrderBy. Each call adds a fragment and
 * its parameter object under a named clause. AddTemplate takes a snapshot at that moment: it
 * merges the parameter objects of every clause into one DynamicParameters and substitutes the
 * markers. Clauses added after AddTemplate do not reach a template that already exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dapper
{
    /// <summary>
    /// Sql 构建器：模板中的 /**where**/、/**orderby**/ 占位符由已添加的条件替换，未用的占位符被移除
    /// </summary>
    public class SqlBuilder
    {
        private static readonly Regex PlaceholderRegex = new Regex(@"\/\*\*.+?\*\*\/", RegexOptions.Compiled | RegexOptions.Multiline);

        /// <summary>
        /// Entries are keyed by clause name. The joiner and prefix are fixed by the first AddClause
        /// call for that name, and fragments keep the order in which they were added.
        /// </summary>
        private readonly Dictionary<string, (string Joiner, string Prefix, List<(string Sql, object Parameters)> Items)> _Clauses =
            new Dictionary<string, (string Joiner, string Prefix, List<(string Sql, object Parameters)> Items)>();

        public class Template
        {
            public Template(SqlBuilder builder, string sql)
            {
                var parameters = new DynamicParameters();
                string rawSql = sql;
                foreach (var pair in builder._Clauses)
                {
                    pair.Value.Items.ForEach(x => parameters.AddDynamicParams(x.Parameters));
                    rawSql = rawSql.Replace("/**" + pair.Key + "**/", pair.Value.Prefix + string.Join(pair.Value.Joiner, pair.Value.Items.Select(x => x.Sql)) + "\n");
                }
                RawSql = PlaceholderRegex.Replace(rawSql, "");
                Parameters = parameters;
            }

            public string RawSql { get; }

            public object Parameters { get; }
        }

        public Template AddTemplate(string sql)
        {
            return new Template(this, sql);
        }

        public SqlBuilder Where(string sql, object parameters = null)
        {
            return AddClause("where", sql, parameters, " AND ", "WHERE ");
        }

        public SqlBuilder OrderBy(string sql, object parameters = null)
        {
            // Fragments are joined with " , ", so "T DESC" and then "ID" give "ORDER BY T DESC ,
            // ID".
            return AddClause("orderby", sql, parameters, " , ", "ORDER BY ");
        }

        private SqlBuilder AddClause(string name, string sql, object parameters, string joiner, string prefix)
        {
            if (!_Clauses.TryGetValue(name, out var clauses))
            {
                clauses = (joiner, prefix, new List<(string Sql, object Parameters)>());
                _Clauses[name] = clauses;
            }
            clauses.Items.Add((sql, parameters));
            return this;
        }
    }
}
