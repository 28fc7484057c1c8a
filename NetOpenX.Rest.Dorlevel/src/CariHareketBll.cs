/*
 * Reads and writes the records named by CariHareketBll. Listing uses the DB connection with a
 * batched count and page query, mapping each row straight into ARPTransactions. Single-record
 * reads, inserts, updates and deletes go through a NetOpenX50.CariHareket COM object, located by
 * INC_KEY_NUMBER. A missing record gives an unsuccessful result with null data, not an exception.
 * Every method turns exceptions into an error result and releases the COM object in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;

using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;


namespace NetOpenX.Rest.Dorlevel
{
    public class CariHareketBll : BaseBll<ARPTransactions>, IBaseBll<ARPTransactions>
    {

        public CariHareketBll(TaskParams prms) : base(prms)
        {
        }

        public TSelectData<ARPTransactions> GetInternal()
        {
            List<ARPTransactions> objs = new List<ARPTransactions>();
            try
            {
                using (Core.DB.Conn conn = GetConnection())
                {
                    Query.GenerateSelectQuery(typeof(ARPTransactions));
                    int c;
                    // Table 0 of the batch holds the total count and table 1 the page rows. When
                    // only the count table comes back, an empty list is returned with the total.
                    using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                    {
                        c = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                        if (ds.Tables.Count > 1)
                        {
                            using (DataTable dt = ds.Tables[1])
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    var obj = new ARPTransactions();
                                    obj.ToJson(dr);
                                    objs.Add(obj);
                                }
                            }
                        }
                    }
                    return new TSelectData<ARPTransactions>(objs, Query.qpm, c);
                }
            }
            catch (Exception ex)
            {
                return new TSelectData<ARPTransactions>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
        }

        /// <summary>
        /// Id is converted to Int64 before it goes into the filter, so a non-numeric Id throws a
        /// FormatException, which becomes an error result. After the record is located it is
        /// reopened in edit mode, then copied into obj.
        /// </summary>
        public TResult<ARPTransactions> GetInternalById()
        {
            NetOpenX50.CariHareket crh = null;
            var obj = new ARPTransactions();
            try
            {
                crh = Auth.NKernel.yeniCariHareket(Auth.NSirket);
                if (crh.kayitOku(NetOpenX50.TOkumaTipi.oktYorumsuz, $"INC_KEY_NUMBER={Convert.ToInt64(Id)}"))
                {
                    crh.kayitOku(NetOpenX50.TOkumaTipi.oktDuzenleme);
                    obj.ToJson(crh);
                    return new TResult<ARPTransactions>(obj, Query.qpm);
                }
                return new TResult<ARPTransactions>(null, Query.qpm)
                {
                    IsSuccessful = false
                };
            }
            catch (Exception ex)
            {
                return new TResult<ARPTransactions>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(crh);
            }

        }

        /// <summary>
        /// After kayitYeni, the response is a fresh ARPTransactions filled from the COM object, not
        /// the incoming Data. The returned values therefore come from the saved record.
        /// </summary>
        public TResult<ARPTransactions> PostInternal()
        {

            NetOpenX50.CariHareket crh = null;
            var obj = new ARPTransactions();
            try
            {
                crh = Auth.NKernel.yeniCariHareket(Auth.NSirket);
                if (UseTrans)
                {
                    crh.TransactSupport = false;
                }

                Data.ToCom(ref crh);

                crh.kayitYeni();

                obj.ToJson(crh);

                return new TResult<ARPTransactions>(obj, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ARPTransactions>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(crh);
            }
        }

        /// <summary>
        /// Locates the record, reopens it for editing, applies only the updated fields through
        /// ToComUpdated, saves with kayitDuzelt, and returns the record read back from the COM
        /// object.
        /// </summary>
        public TResult<ARPTransactions> PutInternal()
        {

            NetOpenX50.CariHareket crh = null;
            var obj = new ARPTransactions();
            try
            {
                crh = Auth.NKernel.yeniCariHareket(Auth.NSirket);
                if (UseTrans)
                {
                    crh.TransactSupport = false;
                }

                if (crh.kayitOku(NetOpenX50.TOkumaTipi.oktYorumsuz, $"INC_KEY_NUMBER={Convert.ToInt64(Id)}"))
                {
                    crh.kayitOku(NetOpenX50.TOkumaTipi.oktDuzenleme);

                    Data.ToComUpdated(ref crh);

                    crh.kayitDuzelt();

                    obj.ToJson(crh);

                    return new TResult<ARPTransactions>(obj, Query.qpm);
                }
                return new TResult<ARPTransactions>(null, Query.qpm)
                {
                    IsSuccessful = false
                };

            }
            catch (Exception ex)
            {
                return new TResult<ARPTransactions>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(crh);
            }
        }

        /// <summary>
        /// Deletes after the same locate-then-edit sequence. Success returns an empty string as
        /// Data. No match returns null data with IsSuccessful false.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            NetOpenX50.CariHareket crh = null;
            try
            {
                crh = Auth.NKernel.yeniCariHareket(Auth.NSirket);
                if (UseTrans)
                {
                    crh.TransactSupport = false;
                }

                if (crh.kayitOku(NetOpenX50.TOkumaTipi.oktYorumsuz, $"INC_KEY_NUMBER={Convert.ToInt64(Id)}"))
                {
                    crh.kayitOku(NetOpenX50.TOkumaTipi.oktDuzenleme);

                    crh.kayitSil();

                    return new TResult<string>("", Query.qpm);
                }
                return new TResult<string>(null, Query.qpm)
                {
                    IsSuccessful = false
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(crh);
            }
        }
    }
}
