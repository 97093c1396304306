/*
 * Turns small lambda expressions into SQLite text for DataTable<T> queries and for
 * DBUserConfig.Delete. Select and Count overwrite the table's Template with a base statement named
 * after T. Where and OrderBy instead add clauses and parameters to its sqlBuilder and set the
 * HasWhere, HasOrderBy and IsAsc flags, so queries are built by chaining calls such as
 * table.Select().Where(x => x.Key == k). Only comparisons of a property against a value are
 * understood. The Insert overloads forward a collection to each type's static list Insert.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 数据库操作扩展
    /// </summary>
    public static class DataBaseExtensions
    {
        /// <summary>
        /// Maps the six comparison operators to SQL symbols; any other node type gives an empty
        /// string, which DBUserConfig.Delete treats as unsupported.
        /// </summary>
        public static string ToSqlSymbol(this ExpressionType type)
        {
            string temp = string.Empty;
            switch (type)
            {
                case ExpressionType.Equal:
                    temp = "=";
                    break;
                case ExpressionType.NotEqual:
                    temp = "<>";
                    break;
                case ExpressionType.LessThan:
                    temp = "<";
                    break;
                case ExpressionType.LessThanOrEqual:
                    temp = "<=";
                    break;
                case ExpressionType.GreaterThan:
                    temp = ">";
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    temp = ">=";
                    break;
                default:
                    break;
            }
            return temp;
        }

        /// <summary>
        /// Computes the runtime value of a right-hand side without compiling it. A constant returns
        /// its value, while a member access first evaluates its owner and then reads the field or
        /// property from it. A static member has no owner, so it is read with a null target. Method
        /// calls, arithmetic and any other node type throw NotSupportedException.
        /// </summary>
        public static object Evaluate(this Expression expression)
        {
            if (expression is null)
                return null;
            switch (expression.NodeType)
            {
                case ExpressionType.Constant:
                    {
                        ConstantExpression constantExpression = (ConstantExpression)expression;
                        return constantExpression.Value;
                    }
                case ExpressionType.MemberAccess:
                    {
                        MemberExpression m = (MemberExpression)expression;
                        var target = Evaluate(m.Expression);
                        switch (m.Member.MemberType)
                        {
                            case MemberTypes.Field:
                                return ((FieldInfo)m.Member).GetValue(target);
                            case MemberTypes.Property:
                                return ((PropertyInfo)m.Member).GetValue(target);
                            default:
                                throw new NotSupportedException(m.Member.MemberType.ToString());
                        }
                    }
                default:
                    throw new NotSupportedException(expression.NodeType.ToString());
            }
        }

        /// <summary>
        /// Removes the Convert nodes C# adds when operand types differ. For example, comparing an
        /// int? property with 5 wraps the 5 in a Convert, and Evaluate would otherwise throw on
        /// that node.
        /// </summary>
        private static Expression StripConvert(Expression e)
        {
            while (e is UnaryExpression u && (u.NodeType == ExpressionType.Convert || u.NodeType == ExpressionType.ConvertChecked))
                e = u.Operand;
            return e;
        }

        /// <summary>
        /// 插入一组用户配置数据
        /// </summary>
        /// <param name="userConfigs"></param>
        public static int Insert(this ICollection<DBUserConfig> userConfigs)
        {
            // ToList gives the static Insert the List it requires, and the row count is passed
            // back.
            return DBUserConfig.Insert(userConfigs.ToList());
        }

        /// <summary>
        /// 插入一组压力开关测试信息
        /// </summary>
        /// <param name="infos"></param>
        public static int Insert(this ICollection<DBPressureSwitchTestInfo> infos)
        {
            return DBPressureSwitchTestInfo.Insert(infos.ToList());
        }

        public static int Insert(this ICollection<DBPressureSwitchTestSimpleInfo> infos)
        {
            return DBPressureSwitchTestSimpleInfo.Insert(infos.ToList());
        }

        public static int Insert(this ICollection<DBBootStatistics> infos)
        {
            return DBBootStatistics.Insert(infos.ToList());
        }

        public static DataTable<T> Select<T>(this DataTable<T> dataTable)
        {
            // The table name is T's class name, and each Select or Count call replaces any earlier
            // Template rather than combining with it.
            var tableName = typeof(T).Name;
            dataTable.Template = $"select * from {tableName}";
            return dataTable;
        }

        public static DataTable<T> Select<T>(this DataTable<T> dataTable, int pageIndexFromZero, int rowNumber)
        {
            var tableName = typeof(T).Name;
            // Paging is zero-based: page 2 with 20 rows gives Limit 20 Offset 40.
            dataTable.Template = $"select * from {tableName} Limit {rowNumber} Offset {pageIndexFromZero * rowNumber}";
            return dataTable;
        }

        public static DataTable<T> Select<T>(this DataTable<T> dataTable, string tableName, int pageIndexFromZero, int rowNumber)
        {
            // Lets the caller name a table other than T's class name; the name is wrapped in
            // single quotes in the SQL.
            dataTable.Template = $"select * from '{tableName}' Limit {rowNumber} Offset {pageIndexFromZero * rowNumber}";
            return dataTable;
        }

        public static DataTable<T> Count<T>(this DataTable<T> dataTable)
        {
            var tableName = typeof(T).Name;
            // The count is aliased as Count so the result column can be mapped by that name.
            dataTable.Template = $"select count(*) as Count from {tableName}";
            return dataTable;
        }

        public static DataTable<T> Select<T, R>(this DataTable<T> dataTable, Expression<Func<T, R>> expression)
        {
            var tableName = typeof(T).Name;
            // A single member such as x => x.Key selects one column, and an anonymous object such
            // as x => new { x.Key, x.Value } selects Key,Value. Any other body leaves Template
            // unchanged.
            if (expression.Body is MemberExpression member)
            {
                dataTable.Template = $"select {member.Member.Name} from {tableName}";
            }
            else if (expression.Body is NewExpression newExpression)
            {
                string selectedCloumn = string.Empty;
                // Any with a predicate that always returns false visits every member, so it works
                // as a loop that appends each name and a comma; the trailing comma is trimmed
                // afterwards.
                newExpression.Members?.Any(x =>
                {
                    selectedCloumn += $"{x.Name},";
                    return false;
                });
                selectedCloumn = selectedCloumn.TrimEnd(',');
                dataTable.Template = $"select {selectedCloumn} from {tableName}";
            }
            return dataTable;
        }

        public static DataTable<T> Select<T, R>(this DataTable<T> dataTable, Expression<Func<T, R>> expression, int pageIndexFromZero, int rowNumber)
        {
            var tableName = typeof(T).Name;
            if (expression.Body is MemberExpression member)
            {
                // Follows the same projection rules as the previous overload, with the
                // Limit/Offset paging appended.
                dataTable.Template = $"select {member.Member.Name} from {tableName} Limit {rowNumber} Offset {pageIndexFromZero * rowNumber}";
            }
            else if (expression.Body is NewExpression newExpression)
            {
                string selectedCloumn = string.Empty;
                newExpression.Members?.Any(x =>
                {
                    selectedCloumn += $"{x.Name},";
                    return false;
                });
                selectedCloumn = selectedCloumn.TrimEnd(',');
                dataTable.Template = $"select {selectedCloumn} from {tableName} Limit {rowNumber} Offset {pageIndexFromZero * rowNumber}";
            }
            return dataTable;
        }

        /// <summary>
        /// 表达式构造
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataTable"></param>
        /// <param name="expression">例如：
        /// ：x => x.Id==100
        /// </param>
        public static DataTable<T> Where<T>(this DataTable<T> dataTable, Expression<Func<T, bool>> expression)
        {
            dataTable.HasWhere = true;
            // The body must be one binary comparison with a member on the left. Bodies joined with
            // && or ||, and method calls such as Contains, fail these casts.
            BinaryExpression b = (BinaryExpression)expression.Body;
            MemberExpression left = (MemberExpression)StripConvert(b.Left);

            var result = StripConvert(b.Right).Evaluate();
            var parameters = new DynamicParameters();
            string right;
            // A null value is compared with IS NULL or IS NOT NULL.
            if (result == null)
                right = "NULL";
            else
            {
                // The GUID-based name keeps parameters from repeated Where calls on the same table
                // distinct, and the "N" format has no hyphens, so the name is a valid parameter
                // name.
                var parameterName = "w" + Guid.NewGuid().ToString("N");
                right = "@" + parameterName;
                parameters.Add(parameterName, result);
            }

            var temp = b.NodeType.ToSqlSymbol();
            // Example: x => x.Value == null becomes "Value IS NULL" with no parameter, while x =>
            // x.Key != "a" becomes "Key <> @w…" with "a" bound to that parameter.
            if (result == null && (b.NodeType == ExpressionType.Equal || b.NodeType == ExpressionType.NotEqual))
                temp = b.NodeType == ExpressionType.Equal ? "IS" : "IS NOT";
            dataTable.sqlBuilder.Where($"{left.Member.Name} {temp} {right}", parameters);
            return dataTable;
        }

        /// <summary>
        /// 正序查询
        /// </summary>
        /// <typeparam name="R">排序的后面字段的类型</typeparam>
        /// <param name="dataTable"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static DataTable<T> OrderBy<T, R>(this DataTable<T> dataTable, Expression<Func<T, R>> expression)
        {
            dataTable.HasOrderBy = true;
            // Expects a plain member body such as x => x.Key; a computed or converted body fails
            // the cast.
            var left = (MemberExpression)expression.Body;
            dataTable.sqlBuilder.OrderBy($"{left.Member.Name}");
            return dataTable;
        }

        /// <summary>
        /// 倒序查询
        /// </summary>
        /// <typeparam name="R">排序的后面字段的类型</typeparam>
        /// <param name="dataTable"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static DataTable<T> OrderByDesc<T, R>(this DataTable<T> dataTable, Expression<Func<T, R>> expression)
        {
            // Differs from OrderBy only by clearing IsAsc first. IsAsc is a single flag on the
            // table, so it covers every column added through OrderBy on that table.
            dataTable.IsAsc = false;
            return dataTable.OrderBy(expression);
        }
    }
}
