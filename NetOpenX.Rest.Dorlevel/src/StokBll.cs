/*
 * Serves stock cards, combining each card's primary info and supplementary info into one Items
 * value. Lists run a count query and a page query as one batch on a kernel connection, then fetch
 * the supplementary row for each listed stock code with its own query. Writes go through a Stok
 * COM object: FillCom or FillComUpdated copies the request onto it and its two sub-objects, the
 * record is saved, and the sub-objects are read back into Data for the response. COM objects and
 * connections are released in finally blocks, sub-objects before their parent.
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
    public class StokBll : BaseBll<Items>, IBaseBll<Items>
    {
        public StokBll(TaskParams prms) : base(prms) { }

        public TSelectData<Items> GetInternal()
        {
            List<Items> lst = new List<Items>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(ItemsPrimInfo));
                int count = 0;
                // Both statements run in one round trip. Table 0 holds the total count and table
                // 1, when present, the page of rows; with no second table the list stays empty but
                // the count is still returned.
                using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // A count result with no row makes this indexer throw, and the catch turns
                    // that into ERR_DORLEVEL.
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dt = ds.Tables[1];
                        // The per-row queries are built on qrymgr rather than Query, whose qpm is
                        // returned at the end.
                        var qrymgr = Query.Copy();
                        Items item = null;
                        foreach (DataRow rw in dt.Rows)
                        {
                            item = new Items();
                            item.StokTemelBilgi = new ItemsPrimInfo();
                            item.StokTemelBilgi.ToJson(rw);

                            // Clears the field list before each supplementary query, so the fields
                            // chosen for the primary select do not carry into the supplementary
                            // one.
                            qrymgr.qpm.Fields = new List<string>();

                            // One extra query per row: a page of 20 cards costs 21 round trips in
                            // all, counting the batch above.
                            using (DataTable dt2 = conn.ReadDataAsDT(qrymgr.GenerateSingleQuery(typeof(ItemsSuppInfo), item.StokTemelBilgi.Stok_Kodu)))
                            {
                                item.StokEkBilgi = new ItemsSuppInfo();
                                // A card with no supplementary row still gets an empty StokEkBilgi
                                // rather than null.
                                if (dt2.Rows.Count > 0)
                                {
                                    item.StokEkBilgi.ToJson(dt2.Rows[0]);
                                }
                            }
                            lst.Add(item);
                        }
                    }
                }                
                return new TSelectData<Items>(lst, Query.qpm, count);
            }
            catch (Exception ex)
            {
                return new TSelectData<Items>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                // conn is still null when GetConnection itself threw, hence the check before
                // disposing.
                if (conn.isAssigned()) conn.Dispose();
            }
        }
        /// <summary>
        /// Reads one card by Id through a NetRS record set rather than a Conn. When the record set
        /// cannot be created or the primary query finds no row, row stays null and is returned as
        /// the data without an error code.
        /// </summary>
        public TResult<Items> GetInternalById()
        {
            NetRS rs = null;
            try
            {
                Items row = null;
                rs = (NetRS)Auth.NKernel.yeniNetRS(Auth.NSirket);
                if (rs.isAssigned())
                {
                    rs.Ac(Query.GenerateSingleQuery(typeof(ItemsPrimInfo), Id));
                    if(!rs.EOF)
                    {
                        row = new Items();
                        row.StokTemelBilgi = new ItemsPrimInfo();
                        row.StokTemelBilgi.ToJson(rs);
                        row.StokEkBilgi = new ItemsSuppInfo();
                        // Same field-list reset as in GetInternal, so the primary field selection
                        // does not shape the supplementary query.
                        Query.qpm.Fields = new List<string>();
                        // The same record set is reopened for the supplementary query with the
                        // same Id; the primary values were already copied into row, so reusing it
                        // loses nothing.
                        rs.Ac(Query.GenerateSingleQuery(typeof(ItemsSuppInfo), Id));
                        row.StokEkBilgi.ToJson(rs);
                    }
                }
                return new TResult<Items>(row, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<Items>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(rs);
            }
        }
        /// <summary>
        /// Creates a card from Data and answers with Data refreshed from the saved COM object, not
        /// with the request as sent.
        /// </summary>
        public TResult<Items> PostInternal()
        {
            Stok stok = null;
            StokTemelBilgi stokTmlBlg = null;
            StokEkBilgi stokEkBlg = null;
            try
            {
                stok = ((Stok)Auth.NKernel.yeniStok(Auth.NSirket));
                // When UseTrans is set, the object's own transaction support is switched off; Put
                // and Delete follow the same rule.
                if (UseTrans) stok.TransactSupport = false;

                // The sub-objects are taken before FillCom because FillCom writes into them.
                stokTmlBlg = stok.TemelBilgi();
                stokEkBlg = stok.EkBilgi();

                FillCom(ref stok, ref stokTmlBlg, ref stokEkBlg);

                stok.kayitYeni();

                // Taken again after kayitYeni so the response carries the values the object holds
                // once the card is saved.
                stokTmlBlg = stok.TemelBilgi();
                stokEkBlg = stok.EkBilgi();
                // Only sections present in Data are refreshed; FillCom creates StokEkBilgi
                // whenever StokTemelBilgi was sent, so both come back in that case.
                if (Data.StokTemelBilgi.isAssigned()) Data.StokTemelBilgi.ToJson(stokTmlBlg);
                if (Data.StokEkBilgi.isAssigned()) Data.StokEkBilgi.ToJson(stokEkBlg);

                return new TResult<Items>(Data, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<Items>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                // Sub-objects are released before the Stok object they came from.
                DisposeComObject(stokEkBlg);
                DisposeComObject(stokTmlBlg);
                DisposeComObject(stok);
            }
        }
        /// <summary>
        /// Edits the card whose stock code equals Id. When no card matches, Data is returned as
        /// sent, with no error and nothing saved.
        /// </summary>
        public TResult<Items> PutInternal()
        {
            Stok stok = null;
            StokTemelBilgi stokTmlBlg = null;
            StokEkBilgi stokEkBlg = null;
            try
            {
                stok = ((Stok)Auth.NKernel.yeniStok(Auth.NSirket));
                if (UseTrans) stok.TransactSupport = false;
                // Id goes into the filter as a quoted string literal after EscapeSqlValue doubles
                // its quotes.
                if (stok.kayitOku(TOkumaTipi.otAc, string.Format("STSABIT.STOK_KODU='{0}'", EscapeSqlValue(Id))))
                {
                    // otIlk positions on the first matching record before its sub-objects are
                    // taken and edited.
                    stok.kayitOku(TOkumaTipi.otIlk, "");
                    stokTmlBlg = stok.TemelBilgi();
                    stokEkBlg = stok.EkBilgi();

                    FillComUpdated(ref stok, ref stokTmlBlg, ref stokEkBlg);

                    // kayitDuzelt saves the edits on the positioned record and its sub-objects.
                    stok.kayitDuzelt();

                    stokTmlBlg = stok.TemelBilgi();
                    stokEkBlg = stok.EkBilgi();

                    if (Data.StokEkBilgi.isAssigned()) Data.StokEkBilgi.ToJson(stokEkBlg);
                    if (Data.StokTemelBilgi.isAssigned()) Data.StokTemelBilgi.ToJson(stokTmlBlg);
                }
                // Unlike the other results in this class, this one is built without Query.qpm.
                return new TResult<Items>(Data);
            }
            catch (Exception ex)
            {
                return new TResult<Items>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(stokEkBlg);
                DisposeComObject(stokTmlBlg);
                DisposeComObject(stok);
            }
        }
        public TResult<Items> PatchInternal()
        {
            return new TResult<Items>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        /// <summary>
        /// No match is reported as ERR_DORLEVEL with its own message; a deleted card returns an
        /// empty string as Data.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            Stok stok = null;
            try
            {
                stok = ((Stok)Auth.NKernel.yeniStok(Auth.NSirket));
                if (UseTrans) stok.TransactSupport = false;
                if (!stok.kayitOku(TOkumaTipi.otAc, string.Format("STSABIT.STOK_KODU='{0}'", EscapeSqlValue(Id))))
                {
                    return new TResult<string>(ErrorHelper.ErrorCode.ERR_DORLEVEL, new Exception("No stock card matches the given code."));
                }
                // Positions on the first matching record so kayitSil removes that one.
                stok.kayitOku(TOkumaTipi.otIlk, "");
                stok.kayitSil();
                return new TResult<string>() { Data = "" };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(stok);
            }
        }

        /// <summary>
        /// Same count-and-page batch as GetInternal, but returns only primary info and issues no
        /// per-row supplementary queries.
        /// </summary>
        public TSelectData<ItemsPrimInfo> GetItemPrimInfo()
        {
            List<ItemsPrimInfo> lst = new List<ItemsPrimInfo>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(ItemsPrimInfo));
                int count = 0;
                using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dt = ds.Tables[1];
                        var qrymgr = Query.Copy();
                        ItemsPrimInfo item = null;
                        foreach (DataRow rw in dt.Rows)
                        {
                            item = new ItemsPrimInfo();
                            item.ToJson(rw);
                            lst.Add(item);
                        }
                    }
                }
                return new TSelectData<ItemsPrimInfo>(lst, Query.qpm, count);
            }
            catch (Exception ex)
            {
                return new TSelectData<ItemsPrimInfo>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                if (conn.isAssigned()) conn.Dispose();
            }
        }


        /// <summary>
        /// Copies Data onto the Stok object and its sub-objects for a new card. It also writes into
        /// Data: when primary info is sent, the supplementary section is created or completed in
        /// Data with the same stock code, and PostInternal returns that Data.
        /// </summary>
        private void FillCom(
            ref Stok stok,
            ref StokTemelBilgi stokTmlBlg,
            ref StokEkBilgi stokEkBlg)
        {
            // Top-level values go onto stok first, then each section onto its own sub-object.
            Data.ToCom(ref stok);
            if (Data.StokTemelBilgi.isAssigned())
            {
               Data.StokTemelBilgi.ToCom(ref stokTmlBlg);

                // Example: a request with StokTemelBilgi.Stok_Kodu "A1" and no StokEkBilgi gets
                // StokEkBilgi { Stok_Kodu = "A1" }, which the step below then writes.
                if (!Data.StokEkBilgi.isAssigned())
                {
                    Data.StokEkBilgi = new ItemsSuppInfo() { Stok_Kodu = Data.StokTemelBilgi.Stok_Kodu };
                }
                else if (Data.StokEkBilgi.Stok_Kodu.isNotAssigned())
                {
                    Data.StokEkBilgi.Stok_Kodu = Data.StokTemelBilgi.Stok_Kodu;
                }

                
            }
            // Also runs when only StokEkBilgi was sent; it is then written with whatever Stok_Kodu
            // it carries.
            if (Data.StokEkBilgi.isAssigned())
            {
                Data.StokEkBilgi.ToCom(ref stokEkBlg);
            }
        }
        /// <summary>
        /// Mirrors FillCom step for step but uses the ToComUpdated conversions for an edit; it
        /// fills in Data's StokEkBilgi the same way.
        /// </summary>
        private void FillComUpdated(
            ref Stok stok,
            ref StokTemelBilgi stokTmlBlg,
            ref StokEkBilgi stokEkBlg)
        {
            Data.ToComUpdated(ref stok);
            if (Data.StokTemelBilgi.isAssigned())
            {
               Data.StokTemelBilgi.ToComUpdated(ref stokTmlBlg);

                if (!Data.StokEkBilgi.isAssigned())
                {
                    Data.StokEkBilgi = new ItemsSuppInfo() { Stok_Kodu = Data.StokTemelBilgi.Stok_Kodu };
                }
                else if (Data.StokEkBilgi.Stok_Kodu.isNotAssigned())
                {
                    Data.StokEkBilgi.Stok_Kodu = Data.StokTemelBilgi.Stok_Kodu;
                }
            }
            if (Data.StokEkBilgi.isAssigned())
            {
                Data.StokEkBilgi.ToComUpdated(ref stokEkBlg);
            }
        }

        /// <summary>
        /// Doubles each single quote, so O'Neil becomes O''Neil inside the quoted filter.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
