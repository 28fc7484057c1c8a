/*
 * Serves safe-deposit (kasa) records through two paths. List reads run a generated
 * count-plus-select query against the database, while single reads, inserts, deletes and balance
 * lookups use NetOpenX50 Kasa COM objects built from Auth.NKernel and Auth.NSirket. The methods
 * that create COM objects release them with DisposeComObject in finally. An exception inside their
 * try blocks becomes an ERR_GNRL_PREPARE result instead of escaping. Put and patch return
 * ERR_SERVICE_NOT_FOUND.
 */
#region

using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using DTO = NetOpenX.Rest.Core.Models.DTO;

#endregion

namespace NetOpenX.Rest.Dorlevel
{
    public class KasaBll : BaseBll<SafeDeposits>, IBaseBll<SafeDeposits>
    {
        public KasaBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Sends the count query and the select query as one batch separated by ";". The DataSet
        /// then holds the total in table 0 and the page rows in table 1. With full expand, each row
        /// is reloaded through GetByIdFromNox by its SIRA so its KDV lines are included; otherwise
        /// the row's columns are copied directly.
        /// </summary>
        public DTO.TSelectData<SafeDeposits> GetInternal()
        {
            NetOpenX50.Kasa kasa = null;
            Conn conn = null;
            try
            {
                var list = new List<SafeDeposits>();
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(SafeDeposits));
                var totalCount = 0;
                using (var ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // The total is read from the first cell of table 0 before table 1 is checked,
                    // so a batch that returns only the count still yields totalCount with an empty
                    // list.
                    totalCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                        foreach (DataRow k in ds.Tables[1].Rows)
                        {
                            var ozkaynak = new SafeDeposits();
                            if (Query.qpm.IsExpandLevelFull)
                            {
                                // The Kasa object from the previous row is released before
                                // GetByIdFromNox assigns a new one into the same variable; the
                                // finally block releases the last one.
                                DisposeComObject(kasa);
                                kasa = null;
                                ozkaynak = GetByIdFromNox(k["SIRA"].ToString(), ref kasa);
                            }
                            else
                                ozkaynak.ToJson(k);
                            // A reload that fails returns null and the row is skipped, so the list
                            // can hold fewer items than the page while totalCount still comes from
                            // the count query.
                            if(ozkaynak.isAssigned())
                                list.Add(ozkaynak);
                        }
                }

                return new DTO.TSelectData<SafeDeposits>(list, Query.qpm, totalCount);
            }
            catch (Exception e)
            {
                return new DTO.TSelectData<SafeDeposits>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, e);
            }
            finally
            {
                // kasa is only ever assigned on the full-expand path, so it is only released
                // there.
                if (Query.qpm.IsExpandLevelFull)
                    DisposeComObject(kasa);
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        /// <summary>
        /// Loads one record by Id through the COM object. A non-numeric or unknown Id gives null
        /// data with IsSuccessful false rather than an error code.
        /// </summary>
        public DTO.TResult<SafeDeposits> GetInternalById()
        {
            NetOpenX50.Kasa kasa = null;
            try
            {
                var kb = GetByIdFromNox(Id, ref kasa);
                DTO.TResult<SafeDeposits> result;
                if (!kb.isAssigned())
                {
                    result = new DTO.TResult<SafeDeposits>(null, Query.qpm);
                    result.IsSuccessful = false;
                }
                else
                {
                    result = new DTO.TResult<SafeDeposits>(kb, Query.qpm);
                }

                return result;
            }
            catch (Exception e)
            {
                return new DTO.TResult<SafeDeposits>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, e);
            }
            finally
            {
                DisposeComObject(kasa);
            }
        }

        /// <summary>
        /// Builds a new Kasa from the request body and adds one KDV line per entry in
        /// Data.KdvKalems. It then runs the operation selected by Data.Tip and copies the resulting
        /// record, with its KDV lines, into the response.
        /// </summary>
        public DTO.TResult<SafeDeposits> PostInternal()
        {
            NetOpenX50.Kasa        kasa = null;
            NetOpenX50.KasaKdv     yeniKasaKdv = null;
            try
            {
                kasa = Auth.NKernel.yeniKasa(Auth.NSirket);
                // When UseTrans is set, the object's own TransactSupport is switched off.
                if (UseTrans)
                    kasa.TransactSupport = false;

                Data.ToCom(ref kasa);

                if (Data.KdvKalems.isAssigned())
                    foreach (var kdv in Data.KdvKalems)
                    {
                        yeniKasaKdv = kasa.KasaKalemYeni();
                        kdv.ToCom(ref yeniKasaKdv);
                        // Each KDV line object is released as soon as it is filled and then
                        // nulled. The finally block therefore only handles a line left over when
                        // an exception hits mid-loop.
                        DisposeComObject(yeniKasaKdv);
                        yeniKasaKdv = null;
                    }

                // C, F, M, T and B call Islem with the matching TKasaIslem value; E and S call
                // CSKOdeme with tcCekOdeme and tcSenOdeme.
                switch (Data.Tip)
                {
                    case "C":
                        kasa.Islem(NetOpenX50.TKasaIslem.kiTahsilat);
                        break;
                    case "F":
                        kasa.Islem(NetOpenX50.TKasaIslem.kiTahsilatT);
                        break;
                    case "M":
                        kasa.Islem(NetOpenX50.TKasaIslem.kiTediye);
                        break;
                    case "T":
                        kasa.Islem(NetOpenX50.TKasaIslem.kiTediyeT);
                        break;
                    case "B":
                        kasa.Islem(NetOpenX50.TKasaIslem.kiVirman);
                        break;
                    case "E":
                        kasa.CSKOdeme(NetOpenX50.TCekSenType.tcCekOdeme);
                        break;
                    case "S":
                        kasa.CSKOdeme(NetOpenX50.TCekSenType.tcSenOdeme);
                        break;

                    // Any other Tip runs no operation and returns null data.
                    default:
                        return new DTO.TResult<SafeDeposits>(null, Query.qpm);
                }

                var res = new SafeDeposits {KdvKalems = new List<JKasaKdv>()};
                res.ToJson(kasa);
                // KDV lines are read back from the COM object by index from 0 to KdvKalemAdedi -
                // 1, not taken from the request.
                for (int i = 0; i < kasa.KdvKalemAdedi; i++)
                {
                    var kdv = new JKasaKdv();
                    kdv.ToJson(kasa.get_KdvKalem(i));
                    res.KdvKalems.Add(kdv);
                }
                return new DTO.TResult<SafeDeposits>(res, Query.qpm);
            }
            catch (Exception ex)
            {
                return new DTO.TResult<SafeDeposits>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, ex);
            }
            finally
            {
                DisposeComObject(yeniKasaKdv);
                DisposeComObject(kasa);
            }
        }

        public DTO.TResult<SafeDeposits> PutInternal()
        {
            return new DTO.TResult<SafeDeposits>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

        public DTO.TResult<SafeDeposits> PatchInternal()
        {
            return new DTO.TResult<SafeDeposits>(ErrorHelper.ErrorCode.ERR_SERVICE_NOT_FOUND);
        }

        /// <summary>
        /// Deletes by SIRA. A non-numeric Id and a record that cannot be read both return
        /// ERR_GNRL_PREPARE with a null exception. Success returns an empty string as Data.
        /// </summary>
        public DTO.TResult<string> DeleteInternal()
        {
            NetOpenX50.Kasa kasa = null;
            try
            {
                int sira;
                if (!int.TryParse(Id, out sira))
                    return new DTO.TResult<string>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, (Exception)null);
                kasa = Auth.NKernel.yeniKasa(Auth.NSirket);
                if (UseTrans)
                    kasa.TransactSupport = false;
                // This is the same two-step read as GetByIdFromNox: open with the SIRA filter,
                // then read the next record. kiSil runs only when both reads succeed.
                if (!kasa.kayitOku(NetOpenX50.TOkumaTipi.tpForUpdate, $@"SIRA={sira}") ||
                    !kasa.kayitOku(NetOpenX50.TOkumaTipi.tpSonrakiKayit))
                    return new DTO.TResult<string>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, (Exception)null);
                kasa.Islem(NetOpenX50.TKasaIslem.kiSil);

                return new DTO.TResult<string>
                {
                    Data = ""
                };
            }
            catch (Exception ex)
            {
                return new DTO.TResult<string>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, ex);
            }
            finally
            {
                DisposeComObject(kasa);
            }
        }

        /// <summary>
        /// Takes the SIRA from the "dto" parameter rather than from Id, loads that record and
        /// returns its latest balance from KasaSonBakiye. For example, "dto" = "abc" fails TryParse
        /// and skips both reads, returning an empty SafeDepositBalances with IsSuccessful false.
        /// </summary>
        public DTO.TResult<SafeDepositBalances> GetInternalLastSafeDepositBalance()
        {
            NetOpenX50.Kasa kasa = null;
            NetOpenX50.KasaBakiye kasaBakiyeAl = null;
            SafeDepositBalances result = new SafeDepositBalances();
            try
            {
                kasa = Auth.NKernel.yeniKasa(Auth.NSirket);
                int sira;
                if (int.TryParse(Convert.ToString((object)Params.Get("dto")), out sira) && kasa.kayitOku(NetOpenX50.TOkumaTipi.tpForUpdate, $"SIRA={sira}")&& kasa.kayitOku())
                {
                    kasaBakiyeAl = kasa.KasaSonBakiye();
                    result.ToJson(kasaBakiyeAl);

                    return new DTO.TResult<SafeDepositBalances>(result,Query.qpm);
                }

                return new DTO.TResult<SafeDepositBalances>(result, Query.qpm){ IsSuccessful = false,};
            }
            catch (Exception ex)
            {
                return new DTO.TResult<SafeDepositBalances>(ErrorHelper.ErrorCode.ERR_GNRL_PREPARE, ex);
            }
            finally
            {
                // kasaBakiyeAl is released before the Kasa it came from.
                DisposeComObject(kasaBakiyeAl); 
                DisposeComObject(kasa);
            }
        }

        /// <summary>
        /// Creates the Kasa into the caller's ref variable before any check, so the caller must
        /// release it even when null is returned. Because &amp;&amp; short-circuits, "12" opens
        /// SIRA=12 and reads it, while "x12" returns null without calling kayitOku.
        /// </summary>
        private SafeDeposits GetByIdFromNox(string id, ref NetOpenX50.Kasa kasa)
        {
            kasa = Auth.NKernel.yeniKasa(Auth.NSirket);
            int sira;
            if (int.TryParse(id, out sira) && kasa.kayitOku(NetOpenX50.TOkumaTipi.tpForUpdate, $@"SIRA={sira}") && kasa.kayitOku())
            {
                var res = new SafeDeposits();
                res.KdvKalems = new List<JKasaKdv>();
                res.ToJson(kasa);
                for (int i = 0; i < kasa.KdvKalemAdedi; i++)
                {
                    var kdv = new JKasaKdv();
                    kdv.ToJson(kasa.get_KdvKalem(i));
                    res.KdvKalems.Add(kdv);
                }

                return res;
            }
            else
                return null;
        }
    }
}
