/*
 * Serves company records in two ways. Lists come from a paged SQL batch read over a database
 * connection and mapped row by row. A single record comes from an id query opened on a NetOpenX
 * record set. The list path releases its connection in finally, and the single-record path
 * releases its COM record set there. Create, replace, patch and delete do no work beyond building
 * their result.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;

using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Model;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;

using DTO = NetOpenX.Rest.Core.Models.DTO;

#endregion

namespace NetOpenX.Rest.Dorlevel
{
    /// <summary>
    /// Company records, exposed read-only. Every write method returns ERR_SERVICE_NOT_FOUND.
    /// </summary>
    public class SirketBll : BaseBll<CompaniesInfo>, IBaseBll<CompaniesInfo>
    {
        public SirketBll(TaskParams prms) : base(prms)
        {
        }

        public DTO.TSelectData<CompaniesInfo> GetInternal()
        {
            var list = new List<CompaniesInfo>();
            Conn conn = null;

            try
            {
                conn = GetConnection();

                // This runs before the batch below, which reads Query.LastCountQuery and
                // Query.LastQuery.
                Query.GenerateSelectQuery(typeof(CompaniesInfo));

                var totalCount = 0;
                // The count and page queries run as one batch. Table 0 holds the total and table
                // 1, if present, holds the rows.
                using (var ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // If table 0 has no row, this throws, and the catch turns that into
                    // ERR_GNRL_PREPARE.
                    totalCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                    if (ds.Tables.Count > 1)
                    {
                        var dataTable = ds.Tables[1];

                        Query.Copy();

                        CompaniesInfo company = null;

                        // The cast in the loop is needed because enumerating DataRowCollection
                        // with var yields object.
                        foreach (var k in dataTable.Rows)
                        {
                            company = new CompaniesInfo();
                            company.ToJson((DataRow) k);
                            list.Add(company);
                        }
                    }
                }

                // The total comes from table 0, not from list.Count, so it can exceed the rows on
                // this page. For example, the count query may return 120 while a page of 20 rows
                // fills list.
                return new DTO.TSelectData<CompaniesInfo>(list, Query.qpm, totalCount);
            }
            catch (Exception e)
            {
                return new DTO.TSelectData<CompaniesInfo>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, e);
            }
            finally
            {
                // conn stays null when GetConnection throws.
                if (conn != null)
                {
                    conn.Dispose();
                }
           }
        }

        /// <summary>
        /// Unlike GetInternal, exceptions here reach the caller instead of becoming an error
        /// result. If yeniNetRS gives nothing, Data is null and IsSuccessful is left unchanged.
        /// </summary>
        public DTO.TResult<CompaniesInfo> GetInternalById()
        {
            NetOpenX50.NetRS rs = null;

            try
            {
                CompaniesInfo res = null;

                rs = Auth.NKernel.yeniNetRS(Auth.NSirket);
                // If yeniNetRS gives nothing, Ac is never called and res stays null.
                if (rs.isAssigned())
                {
                    // The single query is built from Id. If the opened set is at EOF, no company
                    // matched and res stays null.
                    rs.Ac(Query.GenerateSingleQuery(typeof(CompaniesInfo), Id));

                    if (!rs.EOF)
                    {
                        res = new CompaniesInfo();
                        res.ToJson(rs);
                    }
                }

                return new DTO.TResult<CompaniesInfo> { Data = res };
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs on both the return path and the rethrow path, so the record set is
                // released either way.
                DisposeComObject(rs);
            }
        }

        public DTO.TResult<CompaniesInfo> PostInternal()
        {
            return new DTO.TResult<CompaniesInfo>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

        public DTO.TResult<CompaniesInfo> PutInternal()
        {
            return new DTO.TResult<CompaniesInfo>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

        public DTO.TResult<CompaniesInfo> PatchInternal()
        {
            return new DTO.TResult<CompaniesInfo>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

        public DTO.TResult<string> DeleteInternal()
        {
            return new DTO.TResult<string>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

    }//class

}//namespace
