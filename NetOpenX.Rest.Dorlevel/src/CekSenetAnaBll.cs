/*
 * Reads and writes check and promissory-note batches, each a batch number with its list of
 * documents, for four batch kinds. Each kind is mapped to its own table. GetInternal finds the
 * distinct batch numbers in that table and loads each batch through GetInternalById. The two
 * methods pass the batch between them by setting Id to "type;batchNo", which GetParam splits back
 * apart. PostInternal saves a new batch through the NetOpenX COM objects and then reads it back
 * through the same Id path. DeleteInternal finds a batch through the COM objects and removes it.
 */
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX50;
using System;
using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using System.Data;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Model.Custom;
using ErrorCode = NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode;

namespace NetOpenX.Rest.Dorlevel
{
    public class CekSenetAnaBll : BaseBll<CheckAndPNotesMain>, IBaseBll<CheckAndPNotesMain>
    {
        /// <summary>
        /// Maps each batch kind to the table that holds its rows. A kind missing from this map
        /// makes the lookup throw, which the callers turn into an error result.
        /// </summary>
        private static readonly Dictionary<JTCekSenType, string> EnumToDbDictionary = new Dictionary<JTCekSenType, string>
        {
            { JTCekSenType.Cek, "TBLMCEK" },
            { JTCekSenType.Senet, "TBLMSEN" },
            { JTCekSenType.CekBordro, "TBLBCEK" },
            { JTCekSenType.SenetBordro, "TBLBSEN" },
        };

        public CekSenetAnaBll(TaskParams prms) : base(prms)
        {

        }

        public TSelectData<CheckAndPNotesMain> GetInternal()
        {
            List<CheckAndPNotesMain> lstObj = new List<CheckAndPNotesMain>();
            Conn conn = null;
            try
            {
                // The "dto" parameter holds the batch kind here. Because it is not a
                // CheckAndPNotesMainParam, GetParam will fall back to splitting Id.
                JTCekSenType type = Params.Get("dto");
                string distinctFieldName = "SC_ALB_NO";
                Query.GenerateDistinctSelectQuery(typeof(CheckAndPNotes), distinctFieldName, EnumToDbDictionary[type]);
                conn = GetConnection();
                int count = 0;
                // Runs the count and the page query as one batch. The count arrives as the first
                // table and the rows as the second, which may be absent.
                using (var ds = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        using (var dtData = ds.Tables[1])
                        {
                            foreach (DataRow row in dtData.Rows)
                            {
                                // Id is the only channel to GetInternalById. For example, a Cek
                                // row with batch number 100 sets Id to "Cek;100".
                                Id = type + ";" + row[distinctFieldName];
                                var batch = GetInternalById();
                                // A failed read of any batch aborts the whole list and is reported
                                // through the catch.
                                if (!batch.IsSuccessful) throw new Exception("Batch could not be read: " + row[distinctFieldName]);
                                lstObj.Add(batch.Data);
                            }
                        }
                    }
                }
                return new TSelectData<CheckAndPNotesMain>(lstObj, Query.qpm, count);
            }
            catch (Exception e)
            {
                return new TSelectData<CheckAndPNotesMain>(ErrorCode.Pager_Script_Index_Error, e);
            }
            finally
            {
                // conn is still null if an earlier step threw before GetConnection, so disposal is
                // guarded.
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        public TResult<CheckAndPNotesMain> GetInternalById()
        {
            CheckAndPNotesMainParam p = GetParam();
            Conn conn = null;
            CheckAndPNotesMain ret = new CheckAndPNotesMain();

            try
            {
                conn = GetConnection();

                // Single quotes are doubled so the batch number stays inside the SQL literal, so
                // A'B becomes A''B. A null batch number filters on the empty string. Query.qpm is
                // shared with the caller, and this replaces its filter.
                Query.qpm.Filter = string.Format("SC_ALB_NO='{0}'", (p.BordroNo ?? "").Replace("'", "''"));

                using (var dt = conn.ReadDataAsDT(Query.GenerateSimpleQuery(typeof(CheckAndPNotes), EnumToDbDictionary[p.Tip.Value])))
                {
                    if (dt.Rows.Count > 0)
                    {
                        ret.Tip = p.Tip;

                        ret.BordroNo = p.BordroNo;
                        ret.Evraklar = new List<CheckAndPNotes>();
                        foreach (DataRow row in dt.Rows)
                        {
                            CheckAndPNotes checkAndPNote = new CheckAndPNotes();
                            checkAndPNote.ToJson(row);
                            ret.Evraklar.Add(checkAndPNote);
                        }
                        return new TResult<CheckAndPNotesMain>(ret, Query.qpm);
                    }
                    else
                    {
                        // No rows means the batch does not exist, and the result is unsuccessful
                        // with no data.
                        return new TResult<CheckAndPNotesMain>(null, Query.qpm) { IsSuccessful = false };
                    }
                }
            }
            catch (Exception e)
            {
                return new TResult<CheckAndPNotesMain>(ErrorCode.Pager_Script_Index_Error, e);
            }
            finally
            {
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        public TResult<CheckAndPNotesMain> PostInternal()
        {
            CekSenetAna comObject = null;
            CekSenet comObject2 = null;
            try
            {
                comObject = Auth.NKernel.yeniCekSenAna(Auth.NSirket, Data.Tip.Value);
                // With UseTrans set, the COM object's own transaction support is turned off.
                if (UseTrans) comObject.TransactSupport = false;
                // Set before ToCom so the batch number is filled automatically.
                Data.OtoNumaraGetir = true;
                Data.ToCom(ref comObject);
                if (Data.Evraklar.isAssigned())
                {
                    foreach (var item in Data.Evraklar)
                    {
                        // Only one document object is held at a time. The previous one is released
                        // before the next is created.
                        DisposeComObject(comObject2);
                        comObject2 = null;
                        comObject2 = comObject.EvrakYeni();
                        item.ToCom(ref comObject2);
                    }
                }
                comObject.EvraklariKaydet(Data.CekSenEvrakKaydetmeTip.Value);
                // The batch number is read from the last document object, so at least one document
                // is needed. With none, comObject2 is null and the catch returns
                // Model_To_Com_Error.
                Id = Data.Tip + LocalConstants.SPLITTER + comObject2.SC_ALB_NO;

                return GetInternalById();
            }
            catch (Exception e)
            {
                return new TResult<CheckAndPNotesMain>(ErrorCode.Model_To_Com_Error, e);
            }
            finally
            {
                DisposeComObject(comObject2);
                DisposeComObject(comObject);
            }

        }
        public TResult<string> DeleteInternal()
        {
            CheckAndPNotesMainParam p = GetParam();
            CekSenetAna comObject = null;
            try
            {

                comObject = Auth.NKernel.yeniCekSenAna(Auth.NSirket, p.Tip.Value);
                if (UseTrans) comObject.TransactSupport = false;
                // Positions on the first record matching the batch filter before the delete. If no
                // record matches, the COM error lands in the catch as CekSen_Del_Error.
                comObject.kayitOku(TOkumaTipi.oFiltreliIlk, LocalConstants.FilterStr.CekSen(p.BordroNo));
                comObject.kayitOku(TOkumaTipi.oSicil, "");
                comObject.kayitSil();
                // Success carries an empty string as data.
                return new TResult<string> { Data = "" };
            }
            catch (Exception e)
            {
                return new TResult<string>(ErrorCode.CekSen_Del_Error, e);
            }
            finally
            {
                DisposeComObject(comObject);
            }
        }

        #region Utility
        private CheckAndPNotesMainParam GetParam()
        {
            CheckAndPNotesMainParam p = new CheckAndPNotesMainParam();
            // A full parameter object from the request takes priority over Id.
            dynamic pms = Params.Get("dto");
            if (pms != null && pms.GetType() == typeof(CheckAndPNotesMainParam))
            {
                p = pms;
            }
            else
            {
                // Id is split on ';' in the order type, then batch number, as GetInternal and
                // PostInternal build it.
                p.SetParam(Id.Split(new char[] { ';' }));
            }
            return p;
        }
        #endregion
    }
}
