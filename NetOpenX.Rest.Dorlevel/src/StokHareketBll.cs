/*
 * Serves stock movement records, each addressed by its numeric INCKEYNO. Lists come from a
 * count-and-page batch on a kernel connection, and each row maps straight into an ItemTransactions
 * with no extra queries. Single reads, edits and deletes open a StokHareket COM object with an
 * INCKEYNO filter and position it on the first record; creates fill it from Data. After each write
 * the object is read back into a fresh ItemTransactions for the response. When no record matches,
 * the result carries IsSuccessful false rather than an error code.
 */
using Newtonsoft.Json.Linq;
using NetOpenX50;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace NetOpenX.Rest.Dorlevel
{
    public class StokHareketBll : BaseBll<ItemTransactions>, IBaseBll<ItemTransactions>
    {
        public StokHareketBll(TaskParams prms) : base(prms) { }

        
        public TSelectData<ItemTransactions> GetInternal()
        {
            List<ItemTransactions> lst = new List<ItemTransactions>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(ItemTransactions));
                int count = 0;
                // Table 0 carries the total count and table 1 the page; without table 1 the list
                // is empty but the count still goes back.
                using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dt = ds.Tables[1];
                        ItemTransactions item = null;
                        foreach (DataRow rw in dt.Rows)
                        {
                            item = new ItemTransactions();
                            item.ToJson(rw);
                            lst.Add(item);
                        }
                    }
                }
                return new TSelectData<ItemTransactions>(lst, Query.qpm, count);
            }
            catch (Exception ex)
            {
                return new TSelectData<ItemTransactions>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                // conn is still null when GetConnection threw, so it is checked before disposing.
                if (conn.isAssigned()) conn.Dispose();
            }
        }
        /// <summary>
        /// Id is converted to Int64 before it goes into the filter. A non-numeric Id throws and is
        /// reported as ERR_DORLEVEL.
        /// </summary>
        public TResult<ItemTransactions> GetInternalById()
        {
            StokHareket bll = null;
            ItemTransactions row = new ItemTransactions();
            try
            {
                bll = (StokHareket)Auth.NKernel.yeniStokHareket(Auth.NSirket);
                // The key is numeric, so it goes into the filter unquoted and needs no escaping.
                if (bll.kayitOku(TOkumaTipi.otAc, string.Format("INCKEYNO={0}", Convert.ToInt64(Id))))
                {
                    // otIlk positions on the first matching record before it is read into row.
                    bll.kayitOku(TOkumaTipi.otIlk, "");
                    row.ToJson(bll);
                    return new TResult<ItemTransactions>(row, Query.qpm);
                }
                // No match gives null data with IsSuccessful false and no error code, unlike the
                // catch path.
                return new TResult<ItemTransactions>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<ItemTransactions>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(bll);
            }
        }
        /// <summary>
        /// Builds a new movement from Data, saves it, and answers with values read back from the
        /// COM object after kayitYeni rather than echoing Data.
        /// </summary>
        public TResult<ItemTransactions> PostInternal()
        {
            StokHareket bll = null;
            ItemTransactions response = new ItemTransactions();
            try
            {
                bll = (StokHareket)Auth.NKernel.yeniStokHareket(Auth.NSirket);

                // With UseTrans set, the object's own transaction support is switched off, as in
                // Put and Delete.
                if (UseTrans) bll.TransactSupport = false;
                Data.ToCom(ref bll);
                bll.kayitYeni();
                response.ToJson(bll);
                return new TResult<ItemTransactions>(response, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ItemTransactions>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(bll);
            }
        }
        /// <summary>
        /// Edits the movement whose INCKEYNO equals Id. A non-numeric Id throws in Convert.ToInt64
        /// and is reported as ERR_DORLEVEL.
        /// </summary>
        public TResult<ItemTransactions> PutInternal()
        {
            StokHareket bll = null;
            ItemTransactions txn = new ItemTransactions();
            try
            {
                bll = (StokHareket)Auth.NKernel.yeniStokHareket(Auth.NSirket);
                if (UseTrans) bll.TransactSupport = false;
                if (bll.kayitOku(TOkumaTipi.otAc, string.Format("INCKEYNO={0}", Convert.ToInt64(Id))))
                {
                    bll.kayitOku(TOkumaTipi.otIlk, "");
                    // Request values are applied only after positioning, so the edits land on the
                    // found record.
                    Data.ToComUpdated(ref bll);
                    bll.kayitDuzelt();
                    txn.ToJson(bll);
                    return new TResult<ItemTransactions>(txn, Query.qpm);
                }
                // No match: null data with IsSuccessful false, and nothing is saved.
                return new TResult<ItemTransactions>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<ItemTransactions>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(bll);
            }
        }
        public TResult<ItemTransactions> PatchInternal()
        {
            return new TResult<ItemTransactions>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        /// <summary>
        /// Success returns an empty string. An unmatched INCKEYNO returns null data with
        /// IsSuccessful false, where StokBll reports ERR_DORLEVEL instead.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            StokHareket bll = null;
            try
            {
                bll = (StokHareket)Auth.NKernel.yeniStokHareket(Auth.NSirket);
                if (UseTrans) bll.TransactSupport = false;
                if (bll.kayitOku(TOkumaTipi.otAc, string.Format("INCKEYNO={0}", Convert.ToInt64(Id))))
                {
                    bll.kayitOku(TOkumaTipi.otIlk, "");
                    bll.kayitSil();
                    return new TResult<string>("", Query.qpm);
                }
                return new TResult<string>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(bll);
            }
        }


    }
}
