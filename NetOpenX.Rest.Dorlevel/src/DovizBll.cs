/*
 * Serves list, single-read, create, update, delete and rate-refresh requests for ForExs records.
 * Reads go to the database through a Conn and the SQL that Query builds. Writes go through a Doviz
 * COM object, created from Auth.NKernel for Auth.NSirket on every call and released in finally.
 * Update and delete find their record by opening a selection filtered on the numeric Id before
 * changing it. Every method returns exceptions as an error result instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Dorlevel
{
    public class DovizBll : BaseBll<ForExs>, IBaseBll<ForExs>
    {
        public DovizBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Select model values from Database
        /// </summary>
        /// <returns></returns>
        public TSelectData<ForExs> GetInternal()
        {
            var lst = new List<ForExs>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                // The next statement reads Query.LastCountQuery and Query.LastQuery, so it depends
                // on this call running first.
                Query.GenerateSelectQuery(typeof(ForExs), "");
                int count;
                // Both queries run as one batch joined by ';'. Table 0 holds the total count in
                // its first cell, and table 1, when present, holds the data rows.
                using (var dataset = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    //Calculate Count
                    count = Convert.ToInt32(dataset.Tables[0].Rows[0][0]);

                    // If only the count table comes back, the list stays empty but the count is
                    // still returned.
                    if (dataset.Tables.Count > 1)
                        using (var tblData = dataset.Tables[1])
                            if (tblData.HasItems())
                                foreach (DataRow row in tblData.Rows)
                                {
                                    var model = new ForExs();
                                    model.ToJson(row);

                                    // Each data row becomes one ForExs, and the list keeps the row
                                    // order of table 1.
                                    lst.Add(model);
                                }
                }

                return new TSelectData<ForExs>(lst, Query.qpm, count);
            }
            catch (Exception e)
            {
                // Any failure, including a missing count table or empty count row, becomes an E102
                // result that carries the exception.
                return new TSelectData<ForExs>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                // conn stays null if GetConnection throws, which is why it is checked before
                // Dispose.
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        /// <summary>
        /// select specified id from dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<ForExs> GetInternalById()
        {
            Conn conn = null;
            try
            {
                conn = GetConnection();
                var q = Query.GenerateSingleQuery(typeof(ForExs), Id);

                ForExs model = null;
                // Only the first row is used. An empty result leaves model null, and that null is
                // returned as the data rather than as an error.
                using (var dt = conn.ReadDataAsDT(q))
                    if (dt.HasItems())
                    {
                        model = new ForExs();
                        model.ToJson(dt.Rows[0]);
                    }

                return new TResult<ForExs>(model, Query.qpm);
            }
            catch (Exception e)
            {
                return new TResult<ForExs>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        /// <summary>
        /// insert new data into Dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<ForExs> PostInternal()
        {
            Doviz doviz = null;
            try
            {
                doviz = Auth.NKernel.yeniDoviz(Auth.NSirket);
                // The flag is set before any copy or save, so it applies to the kayitYeni call
                // below.
                if (UseTrans) doviz.TransactSupport = false;

                // The request data is copied onto the COM object before kayitYeni is called. If
                // either step throws, the catch returns E102 and finally still releases doviz.
                Data.ToCom(ref doviz);

                doviz.kayitYeni();

                Data.ToJson(doviz); //Transfer DTO to retain sira value
                return new TResult<ForExs>(Data, Query.qpm);
            }
            catch (Exception e)
            {
                return new TResult<ForExs>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(doviz);
            }
        }

        /// <summary>
        /// performs update dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<ForExs> PutInternal()
        {
            Doviz doviz = null;
            try
            {
                doviz = Auth.NKernel.yeniDoviz(Auth.NSirket);
                if (UseTrans) doviz.TransactSupport = false;

                // Id must parse as a long, and the selection must open. Otherwise nothing is
                // written and the request data is returned unchanged. For example, Id "42" gives
                // the filter "DORLEVEL..KUR.SIRA=42", and the filter can hold only digits.
                if (long.TryParse(Id, out long sira) && doviz.kayitOku(TOkumaTipi.otAc, $"DORLEVEL..KUR.SIRA={sira}"))
                {
                    // An otIlk read follows the successful otAc open before the data is applied.
                    // DeleteInternal uses the same order before kayitSil.
                    doviz.kayitOku(TOkumaTipi.otIlk, "");

                    Data.ToComUpdated(ref doviz);

                    doviz.kayitDuzelt();

                    // Data is refreshed from the COM object after kayitDuzelt, so the response
                    // reflects what the object holds. If the record was not found, Data goes back
                    // exactly as received.
                    Data.ToJson(doviz);
                }

                return new TResult<ForExs>(Data);
            }
            catch (Exception e)
            {
                return new TResult<ForExs>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(doviz);
            }
        }

        /// <summary>
        /// patches dorlevel 
        /// </summary>
        /// <returns></returns>
        public TResult<ForExs> PatchInternal()
        {
            // Patch always returns E103 with a null exception and does no work.
            return new TResult<ForExs>(ErrorHelper.ErrorCode.E103, (Exception)null);
        }

        /// <summary>
        /// deletes id from db
        /// </summary>
        /// <returns></returns>
        public TResult<string> DeleteInternal()
        {
            Doviz doviz = null;
            try
            {
                // Id is checked before any COM object is created, so a non-numeric Id such as
                // "abc" returns E102 with "Invalid id." and creates nothing.
                if (!long.TryParse(Id, out long sira))
                    return new TResult<string>(ErrorHelper.ErrorCode.E102, new Exception("Invalid id."));

                doviz = Auth.NKernel.yeniDoviz(Auth.NSirket);
                if (UseTrans) doviz.TransactSupport = false;

                // A false result from the opening read ends the call with "Record not found.";
                // finally still releases doviz.
                if (!doviz.kayitOku(TOkumaTipi.otAc, $"DORLEVEL..KUR.SIRA={sira}"))
                    return new TResult<string>(ErrorHelper.ErrorCode.E102, new Exception("Record not found."));
                doviz.kayitOku(TOkumaTipi.otIlk, "");

                doviz.kayitSil();

                // Success returns an empty string with IsSuccessful set.
                return new TResult<string>()
                {
                    Data = "",
                    IsSuccessful = true
                };
            }
            catch (Exception e)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(doviz);
            }
        }

        /// <summary>
        /// refresh exchange rates
        /// </summary>
        /// <returns></returns>
        public TResult<string> RefreshExRates()
        {
            DateTime d = default(DateTime);
            // The return value is ignored. If dto is missing or not in yyyy-MM-dd form, d keeps
            // default(DateTime), and DovizKurGuncelle is still called with that value.
            DateTime.TryParseExact(Params.Get("dto"), "yyyy-MM-dd", null, DateTimeStyles.None, out d);

            Doviz doviz = null;
            try
            {
                doviz = Auth.NKernel.yeniDoviz(Auth.NSirket);
                if (UseTrans) doviz.TransactSupport = false;

                doviz.DovizKurGuncelle(d);

                return new TResult<string>()
                {
                    Data = "",
                    IsSuccessful = true
                };
            }
            catch (Exception e)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(doviz);
            }
        }
    }
}
