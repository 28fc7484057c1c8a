/*
 * Runs caller-supplied T-SQL text after checking it against parse-tree rules, and returns each
 * result row as a JObject keyed by column name. The text comes from Query.qpm.TSql. For the Post
 * variants it comes from the QueryParam stored under "dto", which is copied there before
 * delegating. VerifyTSqlQuery parses the text with ScriptDom, requires exactly one statement, runs
 * a blacklist visitor, rejects data modification and checks each clause of a select. On success it
 * fills the by-ref query with text regenerated from the parsed query specification. GetInternal
 * runs that text over a database connection and refuses Oracle logins, while NetRS runs it through
 * a NetOpenX50 NetRS COM object.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Newtonsoft.Json.Linq;
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Models.OAuth;
using static NetOpenX.Rest.Core.Helper.ErrorHelper;
using NetOpenX.Rest.Core.Helper.QueryBlackListHelper;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static NetOpenX.Rest.Core.Helper.QueryBlackListHelper.SqlPrint;
using static NetOpenX.Rest.Core.Helper.QueryWhiteList;
using stypeNum = NetOpenX.Rest.Core.Helper.QueryWhiteList.sqlTypeOfNum;
using stypeStr = NetOpenX.Rest.Core.Helper.QueryWhiteList.sqlTypeOfString;
using stypeNet = NetOpenX.Rest.Core.Helper.QueryWhiteList.dorlevelTypeOfTable;


namespace NetOpenX.Rest.Dorlevel
{
    public class QueryBll : BaseBll<JObject>
    {
        
        public QueryBll(TaskParams prms) : base(prms) { }

        public TResult<List<JObject>> GetInternal()
        {
            // Oracle logins are turned away before the query is even verified; NetRS is the route
            // without this check.
            if (((JLogin)Auth).DbType == JNVTTipi.ORACLE)
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, new Exception("Oracle not supported. Please use NetRS method for Oracle."));
            }

            string queryString = this.Query.qpm.TSql;
            string validQuery = "";
            bool isSelect = true;


            var queryResult = new List<JObject>();

            Conn cnn = null;
            // Verification happens before a connection is opened, so a rejected query never
            // reaches the database, and the returned message becomes the error text.
            var resultString = VerifyTSqlQuery(queryString, ref validQuery, out isSelect);
            // validQuery is filled only by a select that passes every clause check, so an unset
            // value means the query was rejected; this includes every insert, update or delete.
            if (validQuery.isNotAssigned())
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, new Exception(resultString));
            }


            try
            {
                cnn = GetConnection();
                using (DataTable dt = cnn.ReadDataAsDT(validQuery))
                {
                    JObject row = null;
                    foreach (DataRow dr in dt.Rows)
                    {

                        row = new JObject();
                        foreach (DataColumn cln in dt.Columns)
                        {

                            // Each column becomes a property named after it. JObject.Add throws on
                            // a repeated name, so a result such as SELECT A, A FROM T ends in the
                            // catch block as an error.
                            row.Add(cln.ColumnName.ToString(), ModelCommon.GetValue(dr[cln.ColumnName]));
                        }
                        queryResult.Add(row);
                    }
                }
                return new TResult<List<JObject>>(queryResult);
            }
            catch (Exception ex)
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {

                if (cnn.isAssigned()) cnn.Dispose();
            }

        }

        public TResult<List<JObject>> PostInternal()
        {

            if (((JLogin)Auth).DbType == JNVTTipi.ORACLE)
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, new Exception("Oracle not supported. Please use NetRS method for Oracle."));
            }


            // The body is expected as a QueryParam under the "dto" key. Its TSql replaces
            // Query.qpm.TSql so that GetInternal verifies and runs it exactly as for a GET.
            var queryParams = (QueryParam)Params.Get("dto");

            this.Query.qpm.TSql = queryParams.TSql;
            return GetInternal();
        }

        public TResult<List<JObject>> NetRS()
        {

            string queryString = this.Query.qpm.TSql;
            string validQuery = "";
            bool isSelect = true;


            var queryResult = new List<JObject>();

            var resultString = VerifyTSqlQuery(queryString, ref validQuery, out isSelect);
            if (validQuery.isNotAssigned())
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, new Exception(resultString));
            }


            NetOpenX50.NetRS rs = null;
            try
            {
                rs = Auth.NKernel.yeniNetRS(Auth.NSirket);
                rs.Ac(validQuery);
                // Rows are read only for a select; otherwise the result is an empty list.
                if (isSelect)
                {
                    JObject row = null;
                    // Walks the record set with SonrakiK until EOF, reading FieldCount on each row
                    // and converting every field with AsString, so numbers and dates come back as
                    // text.
                    while (!rs.EOF)
                    {
                        row = new JObject();
                        int fieldCount = rs.FieldCount;
                        for (int i = 0; i < fieldCount; i++)
                        {
                            row.Add(rs.Fields(i).FieldName, rs.Fields(i).AsString);
                        }
                        queryResult.Add(row);
                        rs.SonrakiK();
                    }
                }

                return new TResult<List<JObject>>(queryResult);
            }
            catch (Exception ex)
            {
                return new TResult<List<JObject>>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {
                DisposeComObject(rs);
            }

        }


        /// <summary>
        /// Same as PostInternal, but the copied TSql goes to NetRS and there is no Oracle check.
        /// </summary>
        public TResult<List<JObject>> PostNetRS()
        {

            var queryParams = (QueryParam)Params.Get("dto");

            this.Query.qpm.TSql = queryParams.TSql;
            return NetRS();
        }

        #region QueryConditions

        /// <summary>
        /// Returns null on success and an error message otherwise. isSelectStatement tells whether
        /// the single statement was routed to the select checks, and query is set only when a
        /// select passes every one of them.
        /// </summary>
        public string VerifyTSqlQuery(string queryString, ref string query, out bool isSelectStatement)
        {

            isSelectStatement = false;
            // The false argument starts parsing with QUOTED_IDENTIFIER off, so double-quoted text
            // is read as a string literal rather than an identifier.
            var parser = new TSql110Parser(false);

            // A null input is parsed as an empty string instead of being passed to the reader as
            // null.
            using (System.IO.StringReader rdr = new System.IO.StringReader(queryString ?? string.Empty))
            {
                IList<ParseError> parseErrors = null;
                var script = parser.Parse(rdr, out parseErrors) as TSqlScript;
                if (parseErrors.Count != 0)
                {
                    return "errorTSQLParseFailure";
                }
                // Exactly one batch holding exactly one statement is accepted, so SELECT 1; SELECT
                // 2, or two statements split by GO, fail here.
                if (script == null || script.Batches.Count != 1 || script.Batches[0] == null || script.Batches[0].Statements.Count != 1)
                {
                    return "errorTSQLParseOneStatement";
                }
                TSqlStatement statement = script.Batches[0].Statements[0];

                //Blacklist Visitor for Dynamic SQL :(
                BlackListVisitor blk = new BlackListVisitor();
                // The visitor walks the whole script, not only the statement, and any non-empty
                // answer from IsThereInvalidFragment rejects the query.
                script.Accept(blk);
                if (!String.IsNullOrEmpty(blk.IsThereInvalidFragment()))
                {
                    return "QueryHelper: Invalid statement";
                }

                if (statement is DataModificationStatement) // Insert, Delete, Update
                {
                    isSelectStatement = false;
                    // IsValidDataModificationStatement always returns a message, so every insert,
                    // update, delete or merge ends here without setting query.
                    if (!String.IsNullOrEmpty(IsValidDataModificationStatement(statement, ref query, "")))
                    {
                        return "QueryHelper: not a valid data modification statement";
                    }

                }
                else
                {
                    // Everything that is not data modification goes to the select checks, which
                    // refuse anything that is not a SelectStatement.
                    isSelectStatement = true;
                    if (!string.IsNullOrEmpty(IsValidSelectStatement(statement, ref query, "")))
                    {
                        return "QueryHelper: not a valid data select statement";
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Clauses are checked in a fixed order and the first failing one decides the message;
        /// queryString is replaced only after all of them pass.
        /// </summary>
        private string IsValidSelectStatement(TSqlStatement statement, ref string queryString, string langCode)
        {
            var s = statement as SelectStatement;
            if (s == null)
                return "QueryHelper: not a select statement";

            // SELECT ... INTO and COMPUTE clauses are refused.
            if (s.ComputeClauses.Count != 0 || s.Into != null)
            {
                return "QueryHelper: we do not allow select into statements or compute clauses in select => computeClausesCount:" + s.ComputeClauses.Count; // we do not allow no table controled selects
            }

            // Only a plain QuerySpecification passes; a UNION or a parenthesised query expression
            // is a different type and is rejected here.
            var query = s.QueryExpression as QuerySpecification;
            if (query == null)
            {
                return "QueryHelper: failure to extract the query specification";
            }

            if (AreValidSelectElements(query.SelectElements, langCode) != null)
            {
                return "QueryHelper: 'SELECT' element is not valid";
            }

            if (IsValidFromClause(query.FromClause, langCode) != null)
            {
                return "QueryHelper: 'FROM' clause is not valid";
            }


            if (IsValidWhereClause(query.WhereClause, langCode) != null)
            {
                return "QueryHelper: 'WHERE' clause is not valid";
            }

            if (IsValidGroupByClause(query.GroupByClause, langCode) != null)
            {
                return "QueryHelper: 'GROUP BY' clause is not valid";
            }

            if (IsValidOrderByClause(query.OrderByClause, langCode) != null)
            {
                return "QueryHelper: 'ORDER BY' clause is not valid";
            }
            if (IsValidTopFilter(query.TopRowFilter, langCode) != null)
            {
                return "QueryHelper: 'TOP' filter clause is not valid";
            }
            if (IsValidUniqueFilter(query.UniqueRowFilter, langCode) != null)
            {
                return "QueryHelper: 'UNIQUE' row filter is not valid";
            }
            if (IsValidForClause(query.ForClause, langCode) != null)
            {
                return "QueryHelper: 'FOR' clause is not valid";
            }
            if (IsValidOffsetClause(query.OffsetClause, langCode) != null)
            {
                return "QueryHelper: 'OFFSET' clause is not valid";
            }
            if (IsValidHavingClause(query.HavingClause, langCode) != null)
            {
                return "QueryHelper: 'HAVING' clause is not valid";
            }
            // The text that will be run is regenerated from the QuerySpecification by
            // SqlPrint.GetString, not taken from the caller's string.
            queryString = SqlPrint.GetString(query);
            return null;
        }

        /// <summary>
        /// OFFSET, FOR and HAVING are refused whenever present, while the TOP filter and the row
        /// filter are accepted without inspection.
        /// </summary>
        private static string IsValidOffsetClause(OffsetClause offsetClause, string langCode)
        {
            if (offsetClause == null) // not specified so it is valid
                return null;
            return "QueryHelper: 'OFFSET' clause is not allowed";
        }

        private string IsValidForClause(ForClause forClause, string langCode)
        {
            if (forClause == null) // not specified so it is valid
                return null;
            return "QueryHelper: 'FOR' clause is not allowed";
        }

        /// <summary>
        /// Any row filter, such as DISTINCT, is accepted as it is.
        /// </summary>
        private string IsValidUniqueFilter(UniqueRowFilter uniqueRowFilter, string langCode)
        {
            return null;
        }

        private string IsValidTopFilter(TopRowFilter topRowFilter, string langCode)
        {
            return null;
        }

        /// <summary>
        /// The clause is turned back into tokens with the Sql110 script generator and each token is
        /// tested. SELECT, WHERE or FROM tokens, which a nested query would need, reject it. So
        /// does any token type whose numeric value is not defined in QueryWhiteListTokens. A
        /// missing clause is valid.
        /// </summary>
        private string IsValidOrderByClause(OrderByClause orderByClause, string langCode)
        {
            string result = null;

            if (orderByClause != null)
            {
                var orderOptions = new SqlScriptGeneratorOptions
                {
                    MultilineInsertSourcesList = true,
                    MultilineInsertTargetsList = true,
                    MultilineSelectElementsList = true,
                    MultilineSetClauseItems = true,
                    MultilineViewColumnsList = true,
                    MultilineWherePredicatesList = true
                };
                var orderGenerator = new Sql110ScriptGenerator(orderOptions);
                var orderTokens = orderGenerator.GenerateTokens(orderByClause);

                foreach (TSqlParserToken t in orderTokens)
                {
                    if (t.TokenType == TSqlTokenType.Select || t.TokenType == TSqlTokenType.Where || t.TokenType == TSqlTokenType.From || !Enum.IsDefined(typeof(QueryWhiteListTokens), (int)t.TokenType))
                    {
                        return "QueryHelper: not allowed in order by clause => " + result;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Applies the same token test as ORDER BY to the GROUP BY clause.
        /// </summary>
        private string IsValidGroupByClause(GroupByClause groupByClause, string langCode)
        {
            string result = null;
            if (groupByClause != null)
            {
                var groupbyOptions = new SqlScriptGeneratorOptions
                {
                    MultilineInsertSourcesList = true,
                    MultilineInsertTargetsList = true,
                    MultilineSelectElementsList = true,
                    MultilineSetClauseItems = true,
                    MultilineViewColumnsList = true,
                    MultilineWherePredicatesList = true
                };
                var groupbyGenerator = new Sql110ScriptGenerator(groupbyOptions);
                var groupbyTokens = groupbyGenerator.GenerateTokens(groupByClause);

                foreach (TSqlParserToken t in groupbyTokens)
                {
                    if (t.TokenType == TSqlTokenType.Select || t.TokenType == TSqlTokenType.Where || t.TokenType == TSqlTokenType.From || !Enum.IsDefined(typeof(QueryWhiteListTokens), (int)t.TokenType))
                    {
                        return "QueryHelper: not allowed in group by clause => " + result;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Unlike ORDER BY and GROUP BY, only the QueryWhiteListTokens test is applied, so SELECT,
        /// WHERE and FROM tokens pass here whenever that enum defines them.
        /// </summary>
        private string IsValidWhereClause(WhereClause whereClause, string langCode)
        {
            string result = null;
            if (whereClause != null)
            {
                var whereOptions = new SqlScriptGeneratorOptions
                {
                    MultilineInsertSourcesList = true,
                    MultilineInsertTargetsList = true,
                    MultilineSelectElementsList = true,
                    MultilineSetClauseItems = true,
                    MultilineViewColumnsList = true,
                    MultilineWherePredicatesList = true
                };
                var whereGenerator = new Sql110ScriptGenerator(whereOptions);
                var whereTokens = whereGenerator.GenerateTokens(whereClause);

                foreach (TSqlParserToken t in whereTokens)
                {
                    if (!Enum.IsDefined(typeof(QueryWhiteListTokens), (int)t.TokenType))
                    {
                        return "QueryHelper: not allowed in where clause => " + result;
                    }
                }
            }
            return result;
        }

        private string IsValidHavingClause(HavingClause havingClause, string langCode)
        {
            if (havingClause == null)
                return null;
            return "QueryHelper: 'HAVING' clause is not allowed";
        }

        /// <summary>
        /// A query without FROM, such as SELECT 1, passes.
        /// </summary>
        private string IsValidFromClause(FromClause fromClause, string langCode)
        {

            if (fromClause.isNotAssigned())
                return null;

            bool allowselectjoins = true;
            string result = null;
            var fromOptions = new SqlScriptGeneratorOptions
            {
                MultilineInsertSourcesList = true,
                MultilineInsertTargetsList = true,
                MultilineSelectElementsList = true,
                MultilineSetClauseItems = true,
                MultilineViewColumnsList = true,
                MultilineWherePredicatesList = true
            };
            var fromGenerator = new Sql110ScriptGenerator(fromOptions);
            var fromTokens = fromGenerator.GenerateTokens(fromClause);

            // Exactly one top-level table reference is allowed, so FROM A, B fails, while a join
            // still counts as a single reference.
            if (fromClause.TableReferences.Count != 1)
            {
                return "QueryHelper: can specify only 1 table to select from";
            }
            TableReference tableReference = fromClause.TableReferences[0];
            // Because allowselectjoins is true, the left side of || is false. Only an
            // OdbcQualifiedJoinTableReference is rejected, and ordinary JOINs pass.
            if (!allowselectjoins && tableReference is JoinTableReference || typeof(OdbcQualifiedJoinTableReference) == tableReference.GetType())
            {
                return "QueryHelper: joins are not allowed";
            }

            return result;
        }

        private string AreValidSelectElements(IList<SelectElement> selectElements, string langCode)
        {
            string result = null;
            for (int i = 0; i < selectElements.Count && result == null; i++)
            {
                SelectElement selectElement = selectElements[i];
                if (selectElement is SelectStarExpression)
                {
                    continue;
                }
                {

                    var scalarSelect = selectElement as SelectScalarExpression;
                    if (scalarSelect == null)
                    {
                        result = "errorTSQLParseNotValidSelect";
                        break;
                    }
                    result = IsValidSelectElement(scalarSelect, langCode);
                }
            }
            return result;
        }

        private string IsValidSelectElement(SelectScalarExpression scalarSelect, string langCode)
        {
            return null;
        }

        /// <summary>
        /// Always returns a message, so no data modification statement is ever let through.
        /// </summary>
        private string IsValidDataModificationStatement(TSqlStatement statement, ref string queryString, string langCode)
        {
            return "QueryHelper: data modification statements are not allowed";
        }
        #endregion QueryConditions

    }
}
