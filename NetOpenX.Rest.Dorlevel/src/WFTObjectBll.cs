/*
 * Lists workflow records and starts new ones; single reads, edits, patches and deletes answer
 * ERR_NOTSUPPORTED. Lists use the count-and-page batch on a kernel connection, and each row maps
 * straight into a WorkFlow. Creating copies the request onto a WFTObject from the kernel, runs it
 * with Calistir, calls kayitDuzelt (the same call the other classes use to save edits), and
 * returns a WorkFlow read back from the object.
 */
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
    public class WFTObjectBll : BaseBll<WorkFlow>, IBaseBll<WorkFlow>
    {
        public WFTObjectBll(TaskParams prms) : base(prms) { }
       
        public TSelectData<WorkFlow> GetInternal()
        {
            List<WorkFlow> lst = new List<WorkFlow>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(WorkFlow));
                int count = 0;
                // Table 0 holds the total count and table 1 the page; without table 1 the list
                // stays empty but the count is still returned.
                using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dt = ds.Tables[1];
                        WorkFlow item = null;
                        foreach (DataRow rw in dt.Rows)
                        {
                            item = new WorkFlow();
                            item.ToJson(rw);
                            lst.Add(item);
                        }
                    }
                }
                return new TSelectData<WorkFlow>(lst, Query.qpm, count);
            }
            catch (Exception ex)
            {
                return new TSelectData<WorkFlow>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                // conn is still null when GetConnection threw, so it is checked before disposing.
                if (conn.isAssigned()) conn.Dispose();
            }
        }
        public TResult<WorkFlow> GetInternalById()
        {
            return new TResult<WorkFlow>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        /// <summary>
        /// Calistir runs before kayitDuzelt, so the saved record reflects the object after the run.
        /// The response is read from the object, not from Data.
        /// </summary>
        public TResult<WorkFlow> PostInternal()
        {
            WFTObject wftObject = null;
            try
            {
                wftObject = (WFTObject)Auth.NKernel.yeniIsAkis(Auth.NSirket);
                // With UseTrans set, the object's own transaction support is switched off before
                // any values are copied onto it.
                if (UseTrans) wftObject.TransactSupport = false;
                Data.ToCom(ref wftObject);
                wftObject.Calistir();
                wftObject.kayitDuzelt();
                WorkFlow nwWftObject = new WorkFlow();
                nwWftObject.ToJson(wftObject);
                return new TResult<WorkFlow>(nwWftObject, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<WorkFlow>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(wftObject);
            }
        }
        public TResult<WorkFlow> PutInternal()
        {
            return new TResult<WorkFlow>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<WorkFlow> PatchInternal()
        {
            return new TResult<WorkFlow>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<string> DeleteInternal()
        {
            return new TResult<string>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }


    }
}
