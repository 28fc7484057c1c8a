/*
 * Maps the records named by CariBll between the REST models (ARPs, ARPsPrimInfo, ARPsSuppInfo) and
 * the NetOpenX50 COM layer. Reads go two ways. The list methods run SQL through a DB connection
 * built from Query. GetInternalById uses a COM NetRS recordset. Writes create or reopen a
 * NetOpenX50.Cari, copy Data into it and its TemelBilgi/EkBilgi sub-objects through FillCom or
 * FillComUpdated, save, then copy the saved values back into Data. Every public method turns an
 * exception into an error result and releases its COM objects in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;

using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Extention;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;

namespace NetOpenX.Rest.Dorlevel
{
    public class CariBll : BaseBll<ARPs>, IBaseBll<ARPs>
    {
        public CariBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Runs the count query and the page query as one batch. Table 0 holds the total and table
        /// 1 the rows. For each row it runs a second query that loads the ARPsSuppInfo for that
        /// row's CARI_KOD, so N rows cost N+1 round trips.
        /// </summary>
        public TSelectData<ARPs> GetInternal()
        {
            List<ARPs> objs = new List<ARPs>();
            try
            {
                using (Core.DB.Conn conn = GetConnection())
                {
                    Query.GenerateSelectQuery(typeof(ARPsPrimInfo));
                    int c = 0;
                    using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                    {
                        c = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                        // Only the count table can come back. In that case the result is an empty
                        // list that still carries the total c.
                        if (ds.Tables.Count > 1)
                        {
                            DataTable dt = ds.Tables[1];
                            // Per-row single queries are generated on a copy, so Query.qpm, which
                            // goes into the result, is not touched by them.
                            QueryManager exQm = Query.Copy();
                            ARPs obj = null;

                            foreach (DataRow dr in dt.Rows)
                            {
                                obj = new ARPs();
                                obj.CariTemelBilgi = new ARPsPrimInfo();

                                obj.CariTemelBilgi.ToJson(dr);

                                // Each supplementary query starts with an empty Fields list
                                // instead of whatever the select set.
                                exQm.qpm.Fields = new List<string>();
                                using (DataTable exDt = conn.ReadDataAsDT(exQm.GenerateSingleQuery(typeof(ARPsSuppInfo), obj.CariTemelBilgi.CARI_KOD)))
                                {
                                    obj.CariEkBilgi = new ARPsSuppInfo();
                                    // If no supplementary row matches, CariEkBilgi is left as a
                                    // fresh, unfilled ARPsSuppInfo rather than null.
                                    if (exDt.Rows.Count > 0)
                                    {
                                        obj.CariEkBilgi.ToJson(exDt.Rows[0]);
                                    }
                                }

                                // A code of -1 marks the record as shared. ISLETME_KODU -1 gives
                                // IsletmelerdeOrtak true, and ISLETME_KODU 3 gives false. The same
                                // rule applies to Sube_Kodu and SubelerdeOrtak.
                                obj.IsletmelerdeOrtak = obj.CariTemelBilgi.ISLETME_KODU == -1 ? true : false;
                                obj.SubelerdeOrtak = obj.CariTemelBilgi.Sube_Kodu == -1 ? true : false;

                                objs.Add(obj);
                            }
                        }
                    }

                    return new TSelectData<ARPs>(objs, Query.qpm, c);
                }
            }
            catch (Exception ex)
            {
                return new TSelectData<ARPs>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
        }

        /// <summary>
        /// Loads one record by Id through a COM recordset. The same recordset is reopened for the
        /// supplementary query after the primary row has been read. If the primary query returns no
        /// row, obj stays null and a result with null data is returned.
        /// </summary>
        public TResult<ARPs> GetInternalById()
        {
            NetOpenX50.NetRS rec = null;
            try
            {
                ARPs obj = null;
                rec = Auth.NKernel.yeniNetRS(Auth.NSirket);

                if (rec.isAssigned())
                {
                    rec.Ac(Query.GenerateSingleQuery(typeof(ARPsPrimInfo),Id));

                    if (!rec.EOF)
                    {
                        obj = new ARPs();
                        obj.CariTemelBilgi = new ARPsPrimInfo();
                        obj.CariTemelBilgi.ToJson(rec);
                        obj.CariEkBilgi = new ARPsSuppInfo();

                        // Clears the field list on Query itself before the second query. Query.qpm
                        // then goes into the result with that empty list.
                        Query.qpm.Fields = new List<string>();
                        rec.Ac(Query.GenerateSingleQuery(typeof(ARPsSuppInfo), Id));
                        obj.CariEkBilgi.ToJson(rec);

                        obj.IsletmelerdeOrtak = obj.CariTemelBilgi.ISLETME_KODU == -1 ? true : false;
                        obj.SubelerdeOrtak = obj.CariTemelBilgi.Sube_Kodu == -1 ? true : false;
                    }
                }

                return new TResult<ARPs>(obj, Query.qpm);

            }
            catch (Exception ex)
            {
                return new TResult<ARPs>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(rec);
            }
        }

        /// <summary>
        /// Creates a new record. The sequence is: fill the COM object and its sub-objects from
        /// Data, call kayitYeni, re-fetch the sub-objects and copy their values back into Data.
        /// After that, optional UPDATE statements set the shared codes to -1.
        /// </summary>
        public TResult<ARPs> PostInternal()
        {
            NetOpenX50.Cari cri = null;
            NetOpenX50.CariTemelBilgi cte = null;
            NetOpenX50.CariEkBilgi cek = null;
            try
            {
                cri = Auth.NKernel.yeniCari(Auth.NSirket);
                // TransactSupport is switched off only when UseTrans is set. Otherwise the COM
                // object keeps its default.
                if (UseTrans)
                {
                    cri.TransactSupport = false;
                }
                cte = cri.TemelBilgi();
                cek = cri.EkBilgi();

                FillCom(ref cri, ref cte, ref cek);

                cri.kayitYeni();

                // The sub-objects are fetched again after the save, and Data is refreshed from
                // them.
                cte = cri.TemelBilgi();
                cek = cri.EkBilgi();

                Data.CariEkBilgi.ToJson(cek);
                Data.CariTemelBilgi.ToJson(cte);

                // Doubles each single quote so the code fits inside the quoted SQL literal. For
                // example, AB'C becomes AB''C. A null CARI_KOD stays null.
                string cariKod = Data.CariTemelBilgi.CARI_KOD?.ToString().Replace("'", "''");

                // No shared-code update runs unless SubelerdeOrtak is assigned. The outcomes are:
                // both flags true updates both columns; Subelerde true with Isletmelerde false or
                // unassigned sets only SUBE_KODU; Subelerde false with Isletmelerde true sets only
                // ISLETME_KODU. Each UPDATE is mirrored into Data so the returned object matches
                // the table.
                if (Data.SubelerdeOrtak.isAssigned())
                {
                    if (Data.SubelerdeOrtak.Value && Data.IsletmelerdeOrtak.isAssigned())
                    {
                        if (Data.IsletmelerdeOrtak.Value)
                        {
                            Auth.NNetRS.Ac($"UPDATE TBLCASABIT SET SUBE_KODU=-1,ISLETME_KODU=-1 WHERE CARI_KOD='{cariKod}'");
                            Data.CariTemelBilgi.ISLETME_KODU = -1;
                            Data.CariTemelBilgi.Sube_Kodu = -1;
                        }
                        else
                        {
                            Auth.NNetRS.Ac($"UPDATE TBLCASABIT SET SUBE_KODU=-1 WHERE CARI_KOD='{cariKod}'");
                            Data.CariTemelBilgi.Sube_Kodu = -1;
                        }
                    }
                    else if (Data.SubelerdeOrtak.Value)
                    {
                        Auth.NNetRS.Ac($"UPDATE TBLCASABIT SET SUBE_KODU=-1 WHERE CARI_KOD='{cariKod}'");
                        Data.CariTemelBilgi.Sube_Kodu = -1;
                    }
                    else if (Data.IsletmelerdeOrtak.isAssigned())
                    {
                        if (Data.IsletmelerdeOrtak.Value)
                        {
                            Auth.NNetRS.Ac($"UPDATE TBLCASABIT SET  ISLETME_KODU=-1 WHERE CARI_KOD='{cariKod}'");
                            Data.CariTemelBilgi.ISLETME_KODU = -1;
                        }
                    }
                }


                return new TResult<ARPs>(Data, Query.qpm);

            }
            catch (Exception ex)
            {
                return new TResult<ARPs>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                // Releases the sub-objects before the Cari object that produced them.
                DisposeComObject(cek);
                DisposeComObject(cte);
                DisposeComObject(cri);
            }
        }

        /// <summary>
        /// Updates the record whose CARI_KOD equals Id. If no record matches, nothing is written
        /// and Data is returned unchanged, without qpm and without an error.
        /// </summary>
        public TResult<ARPs> PutInternal()
        {
            NetOpenX50.Cari cri = null;
            NetOpenX50.CariTemelBilgi cte = null;
            NetOpenX50.CariEkBilgi cek = null;
            try
            {
                cri = Auth.NKernel.yeniCari(Auth.NSirket);
                if (UseTrans)
                {
                    cri.TransactSupport = false;
                }
                // Locates the record with the filter first. The second kayitOku then reopens the
                // located record in edit mode; kayitDuzelt is only reached after both calls.
                if (cri.kayitOku(NetOpenX50.TOkumaTipi.oktYorumsuz, $"CASABIT.CARI_KOD='{Id?.ToString().Replace("'", "''")}'"))
                {
                    cri.kayitOku(NetOpenX50.TOkumaTipi.oktDuzenleme);

                    cte = cri.TemelBilgi();
                    cek = cri.EkBilgi();

                    FillComUpdated(ref cri, ref cte, ref cek);

                    cri.kayitDuzelt();

                    cte = cri.TemelBilgi();
                    cek = cri.EkBilgi();

                    Data.CariEkBilgi.ToJson(cek);
                    Data.CariTemelBilgi.ToJson(cte);

                }

                return new TResult<ARPs>(Data);

            }
            catch (Exception ex)
            {
                return new TResult<ARPs>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(cek);
                DisposeComObject(cte);
                DisposeComObject(cri);
            }
        }

        /// <summary>
        /// Patch is not supported and always returns a NotPatched error result.
        /// </summary>
        public TResult<ARPs> PatchInternal()
        {
           return new TResult<ARPs>(ErrorHelper.ErrorCode.NotPatched, null);
        }

        /// <summary>
        /// Deletes the record whose CARI_KOD equals Id. The locate-then-edit order matches
        /// PutInternal. A missing record throws, and the catch turns that into an error result.
        /// Success returns an empty string as Data.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            NetOpenX50.Cari cri = null;
            try
            {
                cri = Auth.NKernel.yeniCari(Auth.NSirket);
                if (UseTrans)
                {
                    cri.TransactSupport = false;
                }
                if (!cri.kayitOku(NetOpenX50.TOkumaTipi.oktYorumsuz, $"CASABIT.CARI_KOD='{Id?.ToString().Replace("'", "''")}'"))
                {
                    throw new Exception("Cari record not found");
                }
                cri.kayitOku(NetOpenX50.TOkumaTipi.oktDuzenleme);

                cri.kayitSil();

                return new TResult<string>()
                {
                    Data = ""
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
            finally
            {
                DisposeComObject(cri);
            }
        }

        /// <summary>
        /// Same batched count-plus-page read as GetInternal, but only ARPsPrimInfo is filled. No
        /// supplementary query runs per row.
        /// </summary>
        public TSelectData<ARPsPrimInfo> GetARPsPrimInfo()
        {
            List<ARPsPrimInfo> objs = new List<ARPsPrimInfo>();
            try
            {
                using (Core.DB.Conn conn = GetConnection())
                {
                    Query.GenerateSelectQuery(typeof(ARPsPrimInfo));
                    int c = 0;
                    using (DataSet ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                    {
                        c = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                        if (ds.Tables.Count > 1)
                        {
                            using (DataTable dt = ds.Tables[1])
                            {
                                Query.Copy();
                                ARPsPrimInfo obj = null;

                                foreach (DataRow dr in dt.Rows)
                                {
                                    obj = new ARPsPrimInfo();
                                    obj.ToJson(dr);

                                    objs.Add(obj);
                                }
                            }
                        }
                    }

                    return new TSelectData<ARPsPrimInfo>(objs, Query.qpm, c);
                }
            }
            catch (Exception ex)
            {
                return new TSelectData<ARPsPrimInfo>(ErrorHelper.ErrorCode.NotInserted, ex);
            }
        }

        /// <summary>
        /// Asks the COM layer for a risk amount for the account and document described by the "dto"
        /// parameter. It returns that double with IsSuccessful set explicitly.
        /// </summary>
        public TResult<double> GetARPsRisk()
        {
            // This line is read before the try, so an exception thrown by Params.Get propagates
            // instead of becoming an error result.
            ARPsRiskParam prm = Params.Get("dto");

            NetOpenX50.Cari cri = null;
            
            try
            {
                cri = Auth.NKernel.yeniCari(Auth.NSirket);
                // RiskTipi is converted with ToJEnum and cast to the COM enum TCariRiskTipi. The
                // remaining parameters are passed through unchanged.
                double d = cri.RiskBul(prm.OrtakGruplarKumule, (NetOpenX50.TCariRiskTipi)prm.RiskTipi.ToJEnum(), prm.CariKodu, prm.Tarih, prm.BelgeTipi, prm.BelgeNo);
                
                return new TResult<double>() 
                { 
                    Data = d, 
                    IsSuccessful = true 
                };
            }
            catch (Exception ex)
            {
                return new TResult<double>(ErrorHelper.ErrorCode.NotInserted,ex);
            }
            finally
            {
                DisposeComObject(cri);
            }
        }

        /// <summary>
        /// Copies Data into the three COM objects for an insert. It throws when CariTemelBilgi is
        /// missing. It also makes sure CariEkBilgi carries the primary CARI_KOD: an absent
        /// CariEkBilgi becomes a new one holding only that code, and an existing one without a code
        /// inherits it. For example, a primary code X01 with no CariEkBilgi yields an ARPsSuppInfo
        /// whose CARI_KOD is X01.
        /// </summary>
        private void FillCom(ref NetOpenX50.Cari cari, ref NetOpenX50.CariTemelBilgi cariTmlBlg, ref NetOpenX50.CariEkBilgi cariEkBlg)
        {
            Data.ToCom(ref cari);

            if (Data.CariTemelBilgi.isNotAssigned())
            {
                throw new Exception("CariTemelBilgi class is empty");
            }

            Data.CariTemelBilgi.ToCom(ref cariTmlBlg);

            if (Data.CariEkBilgi.isAssigned())
            {
                if (Data.CariEkBilgi.CARI_KOD.isNotAssigned())
                {
                    Data.CariEkBilgi.CARI_KOD = Data.CariTemelBilgi.CARI_KOD;
                }
            }
            else
            {
                Data.CariEkBilgi = new ARPsSuppInfo() { CARI_KOD = Data.CariTemelBilgi.CARI_KOD };
            }

            Data.CariEkBilgi.ToCom(ref cariEkBlg);
        }

        /// <summary>
        /// Update counterpart of FillCom. It follows the same checks and CARI_KOD defaulting but
        /// copies through the ToComUpdated variants.
        /// </summary>
        private void FillComUpdated(ref NetOpenX50.Cari cari, ref NetOpenX50.CariTemelBilgi cariTmlBlg, ref NetOpenX50.CariEkBilgi cariEkBlg)
        {
            Data.ToComUpdated(ref cari);

            if (Data.CariTemelBilgi.isNotAssigned())
            {
                throw new Exception("CariTemelBilgi class is empty");
            }

            Data.CariTemelBilgi.ToComUpdated(ref cariTmlBlg);

            if (Data.CariEkBilgi.isAssigned())
            {
                if (Data.CariEkBilgi.CARI_KOD.isNotAssigned())
                {
                    Data.CariEkBilgi.CARI_KOD = Data.CariTemelBilgi.CARI_KOD;
                }
            }
            else
            {
                Data.CariEkBilgi = new ARPsSuppInfo() { CARI_KOD = Data.CariTemelBilgi.CARI_KOD };
            }

            Data.CariEkBilgi.ToComUpdated(ref cariEkBlg);
        }

    }

}
