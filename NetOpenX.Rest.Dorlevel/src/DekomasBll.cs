/*
 * Reads and writes statement headers with their Kalemler lines. Reads go straight to the database
 * through a Conn, and writes go through a NetOpenX50 Dekomas object created from Auth.NKernel. The
 * list and single reads first load header rows, then run one filtered query per header for its
 * lines, matched on Seri_No and Dekont_No. GetInternalById, PutInternal and DeleteInternal call
 * HandleId to fix Id as "serial;number". PostInternal and PutInternal end in CompleteAndReload,
 * which adds the request's lines, calls Tamamla and copies the stored header and lines back into
 * Data. Each public method returns any exception raised inside its try as a GeneralSql error
 * result.
 */
using Newtonsoft.Json.Linq;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Dorlevel.BO;
using NetOpenX.Rest.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;

namespace NetOpenX.Rest.Dorlevel
{
    public class DekomasBll : BaseBll<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>, IBaseBll<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>
    {
        public DekomasBll(NetOpenX.Rest.Core.Models.TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Sends the count query and the page query as one batch. Table 0 holds the total count,
        /// and table 1, when present, holds the header rows. Without a second table the result is
        /// an empty list that carries only the count.
        /// </summary>
        public TSelectData<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> GetInternal()
        {
            NetOpenX.Rest.Core.DB.Conn conn = null;
            try
            {
                List<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> dalVms = new List<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>();
                
                conn = GetConnection();

                Query.GenerateSelectQuery(typeof(NetOpenX.Rest.Model.NetOpenX.StatementsHeader));
                int lastCount;

                using (DataSet dataSet = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // The total comes from the first column of the first row of the count table.
                    // It can exceed the number of headers returned when the page query limits the
                    // rows.
                    lastCount = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

                    if (dataSet.Tables.Count > 1) {

                        DataTable tblHeaders = dataSet.Tables[1];

                        // Detail filters are set on a reset copy rather than on Query, so the
                        // Query.qpm returned with the list is left as it was. Each header costs
                        // one more query, so 20 headers mean 20 detail round trips after the
                        // batch.
                        NetOpenX.Rest.Core.BLL.QueryManager queryDetail = Query.Copy();
                        queryDetail.Reset();

                        NetOpenX.Rest.Model.NetOpenX.StatementsHeader headerVm;
                        foreach (DataRow row in tblHeaders.Rows)
                        {
                            headerVm = new NetOpenX.Rest.Model.NetOpenX.StatementsHeader();
                            headerVm.ToJson(row);

                            // Quotes in the serial are doubled and a null serial becomes empty.
                            // For example, Seri_No A'B with Dekont_No 7 gives Seri_No='A''B' AND
                            // Dekont_No=7. Both values are read after ToJson(row), so they are
                            // whatever that call leaves on headerVm.
                            queryDetail.qpm.Filter = string.Format("Seri_No='{0}' AND Dekont_No={1}", (headerVm.Seri_No ?? string.Empty).Replace("'", "''"), headerVm.Dekont_No);
                            using (DataTable tblDetails = conn.ReadDataAsDT(queryDetail.GenerateSimpleQuery(typeof(NetOpenX.Rest.Model.NetOpenX.Statements))))
                            {
                                // Kalemler is set for every header, so a header with no lines
                                // carries an empty list rather than null.
                                headerVm.Kalemler = new List<Statements>();
                                if (tblDetails.Rows.Count > 0)
                                {
                                    foreach (DataRow rowDetail in tblDetails.Rows)
                                    {
                                        NetOpenX.Rest.Model.NetOpenX.Statements d = new Statements();
                                        d.ToJson(rowDetail);
                                        headerVm.Kalemler.Add(d);
                                    }
                                }
                            }
                            dalVms.Add(headerVm);
                        }
                    }
                }
                return new TSelectData<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(dalVms, Query.qpm, lastCount);
            }
            catch (Exception ex)
            {
                return new TSelectData<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                // conn is checked before disposing because it is still null when GetConnection
                // throws.
                if (conn.isAssigned())
                {
                    conn.Dispose();
                }
            }
        }

        public TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> GetInternalById()
        {
            // HandleId runs before the try, so a malformed Id throws to the caller instead of
            // coming back as an error result.
            HandleId();
            NetOpenX.Rest.Core.DB.Conn conn = null;
            try
            {
                conn = GetConnection();

                //Bellege ait Header
                string cmd = Query.GenerateSingleQuery(typeof(NetOpenX.Rest.Model.NetOpenX.StatementsHeader), Id);
                NetOpenX.Rest.Model.NetOpenX.StatementsHeader header;
                using (DataTable tbl = conn.ReadDataAsDT(cmd))
                {
                    header = new NetOpenX.Rest.Model.NetOpenX.StatementsHeader();
                    // When no header matches, Rows[0] throws, and the catch returns that as a
                    // GeneralSql error.
                    header.ToJson(tbl.Rows[0]);
                }

                // Unlike the list read, this sets the filter on Query itself, so the returned qpm
                // carries the detail filter.
                Query.qpm.Filter = string.Format("Seri_No='{0}' AND Dekont_No={1}", (header.Seri_No ?? string.Empty).Replace("'", "''"), header.Dekont_No);
                cmd = Query.GenerateSimpleQuery(typeof(NetOpenX.Rest.Model.NetOpenX.Statements));

                List<NetOpenX.Rest.Model.NetOpenX.Statements> details = new List<NetOpenX.Rest.Model.NetOpenX.Statements>();
                using (DataTable tblDetails = conn.ReadDataAsDT(cmd))
                {
                    if (tblDetails.Rows.Count > 0)
                    {
                        foreach (DataRow row in tblDetails.Rows)
                        {
                            NetOpenX.Rest.Model.NetOpenX.Statements d = new Statements();
                            d.ToJson(row);
                            details.Add(d);
                        }
                    }
                }

                header.Kalemler = details;
                return new TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(header, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                if (conn.isAssigned())
                {
                    conn.Dispose();
                }
            }
        }

        public TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> PostInternal()
        {
            NetOpenX50.Dekomas dekomas = null;
            NetOpenX50.Dekont kalem = null;
            try
            {
                dekomas = Auth.NKernel.yeniDekomas(Auth.NSirket);
                // When UseTrans is set, the Dekomas object's own TransactSupport is switched off.
                // The same applies in Put and Delete.
                if (UseTrans)
                {
                    dekomas.TransactSupport = false;
                }
                // A new number in the requested Seri_No is taken before ToCom copies the header
                // fields in.
                dekomas.YeniNumaraAl(Data.Seri_No);
                Data.ToCom(ref dekomas);

                // kalem is passed by ref so that, if CompleteAndReload throws partway through its
                // loop, the last line object it created is still released in the finally.
                return CompleteAndReload(ref dekomas, ref kalem);                                  
            }
            catch (Exception ex)
            {
                return new TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                DisposeComObject(kalem);
                DisposeComObject(dekomas);
            }
        }

        public TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> PutInternal()
        {
            HandleId();

            NetOpenX50.Dekomas dekomas = null;
            NetOpenX50.Dekont kalem = null;
            try
            {
                dekomas = Auth.NKernel.yeniDekomas(Auth.NSirket);
                if (UseTrans)
                {
                    dekomas.TransactSupport = false;
                }
                string[] split = Id.Split(';');
                // HandleId has already checked that Id has at least two parts. "A;15" loads serial
                // A, number 15, and a non-numeric second part makes Convert.ToInt32 throw into the
                // catch.
                dekomas.BelgeGetir(split[0], Convert.ToInt32(split[1]));
                // All stored lines are removed first, so after the update the document holds only
                // the lines sent in Data.Kalemler.
                dekomas.TumKalemleriSil();

                Data.ToComUpdated(ref dekomas);

                return CompleteAndReload(ref dekomas, ref kalem);
            }
            catch (Exception ex)
            {
                return new TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                DisposeComObject(kalem);
                DisposeComObject(dekomas);
            }
        }

        public TResult<string> DeleteInternal()
        {
            HandleId();

            NetOpenX50.Dekomas dekomas = null;
            try
            {
                dekomas = Auth.NKernel.yeniDekomas(Auth.NSirket);
                if (UseTrans)
                {
                    dekomas.TransactSupport = false;
                }
                string[] split = Id.Split(';');
                dekomas.BelgeGetir(split[0], Convert.ToInt32(split[1]));
                // Removing every line and then calling Tamamla is the whole delete. On success the
                // result carries an empty string as Data.
                dekomas.TumKalemleriSil();
                dekomas.Tamamla();

                return new TResult<string> { Data = string.Empty };
            }
            catch (Exception ex)
            {
                return new TResult<string>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                DisposeComObject(dekomas);
            }
        }

        #region Private Methods
        /// <summary>
        /// Sets Id to the "serial;number" key. A StatementsHeaderParam in the dto parameter
        /// overrides Id, so Seri_No A with Dekont_No 15 gives "A;15". Otherwise the existing Id
        /// must split on ';' into at least two parts, so "A15" throws.
        /// </summary>
        private void HandleId()
        {
            StatementsHeaderParam b = new StatementsHeaderParam();
            dynamic dto = Params.Get("dto");

            if (dto != null && dto.GetType() == typeof(StatementsHeaderParam))
            {
                b = dto;
                Id = string.Format("{0};{1}", b.Seri_No, b.Dekont_No);
            }
            else
            {
                string[] split = Id.Split(';');
                if (split.Length < 2) throw new Exception(string.Format("Id format is invalid => {0}", Id));
            }
        }

        /// <summary>
        /// Adds each request line as a new Dekont of its DekontTip, completes the document, then
        /// rebuilds Data from the Dekomas object. The caller therefore gets back what was stored,
        /// not what was sent.
        /// </summary>
        private TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader> CompleteAndReload(ref NetOpenX50.Dekomas dekomas, ref NetOpenX50.Dekont dekont)
        {
            // With Kalemler unassigned, no lines are added but Tamamla still runs.
            if (Data.Kalemler.isAssigned())
            {
                foreach (Statements k in Data.Kalemler)
                {
                    // The previous line object is released before the next one is created, so at
                    // most one is held. That leaves only the last one for the caller's finally to
                    // release.
                    DisposeComObject(dekont);
                    dekont = null;
                    dekont = dekomas.KalemEkle(k.DekontTip.Value);
                    k.ToCom(ref dekont);
                }
            }
            dekomas.Tamamla();
            DisposeComObject(dekont);
            dekont = null;

            Data.ToJson(dekomas);
            List<Statements> ks = new List<Statements>();
            // Lines are read back by index from 0 to KalemAdedi - 1. Each one is released in the
            // finally even when ToJson throws.
            for (int i = 0; i < dekomas.KalemAdedi; i++)
            {
                Statements k = new Statements();
                var line = dekomas.Kalem(i);
                try
                {
                    k.ToJson(line);
                }
                finally
                {
                    DisposeComObject(line);
                }
                ks.Add(k);
            }
            // Data.Kalemler is replaced rather than merged, so the request lines give way to the
            // read-back ones.
            Data.Kalemler = ks;

            return new TResult<NetOpenX.Rest.Model.NetOpenX.StatementsHeader>(Data, Query.qpm);
        }
        #endregion
    }
}
