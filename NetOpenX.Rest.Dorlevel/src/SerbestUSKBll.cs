using NetOpenX.Rest.Core.AttributeClasses;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Extention;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace NetOpenX.Rest.Dorlevel
{
    public class SerbestUSKBll : BaseBll<FinishedGoodsReceiptWChanges>, IBaseBll<FinishedGoodsReceiptWChanges>
    {
        public SerbestUSKBll(TaskParams prms) : base(prms)
        {

        }

        public TResult<string> DeleteInternal()
        {
            SerbestUSK cr = null;
            try
            {
                cr = Auth.NKernel.yeniSerbestUSK(Auth.NSirket);
                // When the caller runs its own transaction, the receipt object's own transaction
                // handling is switched off.
                if (UseTrans)
                    cr.TransactSupport = false;
                if (cr.isAssigned())
                {
                    cr.FisYukle(Id);
                    cr.kayitSil();
                }

                return new TResult<string>
                {
                    Data = "",
                    IsSuccessful = true
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                DisposeComObject(cr);
            }
        }

        public TSelectData<FinishedGoodsReceiptWChanges> GetInternal()
        {
            var docPackList = new List<FinishedGoodsReceiptWChanges>();
            Conn cn = null;

            try
            {
                cn = GetConnection();
                this.Query.GenerateSelectQuery(typeof(FinishedGoodsReceiptWChanges));
                int totalCount = 0;
                // Both statements go in one batch. Table 0 holds the total row count and table 1
                // the current page. Without a second table, an empty list is returned with the
                // count.
                using (var ds = cn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    totalCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    if (ds.Tables.Count > 1)
                    {
                        var dt = ds.Tables[1];
                        this.Query.Copy();
                        FinishedGoodsReceiptWChanges dp;
                        foreach (DataRow dr in dt.Rows)
                        {
                            dp = new FinishedGoodsReceiptWChanges();
                            dp.ToJson(dr);
                            docPackList.Add(dp);
                        }

                        // For full expansion, each listed receipt is reloaded in full, in
                        // parallel, through its own object.
                        if (this.Query.qpm.IsExpandLevelFull)
                        {
                            var lcoker = new object();
                            Parallel.ForEach(docPackList, (x) =>
                            {
                                // A row with no UretSon_FisNo falls back to Id inside
                                // GetInternalByIdX.
                                var res = GetInternalByIdX(x.UretSon_FisNo);
                                if (res.isAssigned() && res.Data.isAssigned())
                                {
                                    // List<T> is not thread-safe, so replacements go through one
                                    // lock. Searching by IncKeyNo keeps the page order. A row
                                    // whose reload fails keeps its summary data.
                                    lock (lcoker)
                                    {
                                        var index = docPackList.FindIndex(i => i.IncKeyNo == x.IncKeyNo);
                                        docPackList[index] = res.Data;
                                    }
                                }
                            });
                        }
                    }

                }
                return new TSelectData<FinishedGoodsReceiptWChanges>(docPackList, Query.qpm, totalCount);
            }
            catch (Exception ex)
            {

                return new TSelectData<FinishedGoodsReceiptWChanges>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                // cn stays null if GetConnection threw.
                if (cn.isAssigned())
                    cn.Dispose();
            }
        }

        public TResult<FinishedGoodsReceiptWChanges> GetInternalById()
        {
            return this.GetInternalByIdX(this.Id);
        }

        /// <summary>
        /// A null or empty _id falls back to Id, so GetInternalById and the list expansion share
        /// this reader.
        /// </summary>
        public TResult<FinishedGoodsReceiptWChanges> GetInternalByIdX(string _id = null)
        {
            var resData = new FinishedGoodsReceiptWChanges();
            SerbestUSK cr = null;
            try
            {
                cr = Auth.NKernel.yeniSerbestUSK(Auth.NSirket);

                if (_id.isNotAssigned())
                    _id = Id;

                cr.FisYukle(_id);

                resData.ToJson(cr);
                // slip header end
                if (!(resData.AltRecKullan.isAssigned() && ModelCommon.GetValue(resData.AltRecKullan)))
                    resData.AltRecNo = null;

                // slip serials begin
                if (cr.SeriSayisi > 0)
                {
                    ItemSlipLineSeries docSeriesX = null;
                    resData.Seri = new List<ItemSlipLineSeries>();
                    for (int i = 0; i < cr.SeriSayisi; i++)
                    {
                        var slX = cr.SeriOku(i);
                        docSeriesX = new ItemSlipLineSeries();
                        docSeriesX.ToJson(slX);
                        resData.Seri.Add(docSeriesX);
                    }
                }
                // slip serials end

                // slip lines begin
                var kalemSayisi = cr.KalemCount();
                if (kalemSayisi > 0)
                {
                    resData.Kalem = new List<FinishedGoodsReceiptWChangesLines>();
                    FinishedGoodsReceiptWChangesLines docLinesX = null;
                    for (int i = 0; i < kalemSayisi; i++)
                    {
                        var kalemX = cr.KalemGetir(i);

                        docLinesX = new FinishedGoodsReceiptWChangesLines();
                        docLinesX.ToJson(kalemX);

                        // Line serials are addressed by line index i and serial index j.
                        var seriSayisi = cr.KalemSeriCount(i);
                        if (seriSayisi > 0)
                        {
                            docLinesX.KalemSeri = new List<ItemSlipLineSeries>();
                            ItemSlipLineSeries slItemSerials = null;
                            for (int j = 0; j < seriSayisi; j++)
                            {
                                var slX = cr.KalemSeriGetir(i, j);

                                slItemSerials = new ItemSlipLineSeries();
                                slItemSerials.ToJson(slX);

                                docLinesX.KalemSeri.Add(slItemSerials);


                            }
                        }

                        resData.Kalem.Add(docLinesX);
                    }
                }
                // slip lines end

                return new TResult<FinishedGoodsReceiptWChanges>(resData, this.Query.qpm);

            }
            catch (Exception ex)
            {
                return new TResult<FinishedGoodsReceiptWChanges>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                DisposeComObject(cr);
            }
        }

        /// <summary>
        /// Pre-fills a receipt from the production order whose number is passed in the "dto"
        /// parameter. Nothing is saved.
        /// </summary>
        public TResult<FinishedGoodsReceiptWChanges> GetFromProductionOrder()
        {
            var resData = new FinishedGoodsReceiptWChanges();
            SerbestUSK cr = null;
            try
            {
                cr = Auth.NKernel.yeniSerbestUSK(Auth.NSirket);

                string emirFormuNo = Params.Get("dto");
                cr.IsEmrindenGetir(emirFormuNo);

                resData.ToJson(cr);
                // The description and the fields below are cleared, so the pre-filled receipt
                // carries no record key, series, audit users or dates, or reserve-field values.
                resData.Aciklama = "";
                // slip header end

                if (!(resData.AltRecKullan.isAssigned() && ModelCommon.GetValue(resData.AltRecKullan)))
                    resData.AltRecNo = null;

                resData.BAKIYE_DEPO = null;

                resData.C_Yedek1 = "";
                resData.C_Yedek2 = "";

                resData.DepoOnceligi = null;

                resData.DuzeltmeTarihi = null;
                resData.DuzeltmeYapanKul = "";

                resData.FisSeri = "";

                resData.IncKeyNo = null;

                resData.KayitYapanKul = "";

                resData.B_Yedek1 = null;
                resData.B_Yedek2 = null;

                resData.D_Yedek1 = null;
                resData.D_Yedek2 = null;

                resData.F_Yedek1 = null;
                resData.F_Yedek2 = null;

                resData.I_Yedek1 = null;
                resData.I_Yedek2 = null;

                resData.KayitTarihi = null;

                return new TResult<FinishedGoodsReceiptWChanges>(resData, this.Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<FinishedGoodsReceiptWChanges>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                DisposeComObject(cr);
            }
        }

        /// <summary>
        /// Updates the receipt named by UretSon_FisNo when it can be loaded. Otherwise it produces
        /// a new one, then reconciles its lines with the posted lines and saves.
        /// </summary>
        public TResult<FinishedGoodsReceiptWChanges> Save()
        {
            SerbestUSK cr = null;
            try
            {
                cr = Auth.NKernel.yeniSerbestUSK(Auth.NSirket);
                if (UseTrans)
                    cr.TransactSupport = false;

                // if data has id and level "0" - id -  already exists
                bool IdExists = false;
                if (Data.UretSon_FisNo.isAssigned())
                {
                    // Any exception from FisYukle is treated as "receipt not found", and the
                    // receipt is then produced as new.
                    try
                    {
                        cr.FisYukle(Data.UretSon_FisNo);
                        IdExists = true;
                    }
                    catch
                    {
                        IdExists = false;
                    }
                }

                // For a new receipt, FisUret builds the lines, and the loop below then reconciles
                // them with the posted data. An existing receipt keeps its loaded lines.
                if (!IdExists)
                {
                    // create new receipt
                    if (Data.BelgeTipi.HasValue)
                        cr.BelgeTipi = (TBelgeTipi)Data.BelgeTipi.Value.ToJEnum();
                    // slip write begin
                    Data.ToCom(ref cr);

                    if (Data.FisSeri.isAssigned())
                    {
                        // When a series is given, the number written by ToCom is replaced by the
                        // one SonFisNumarasi returns for that series.
                        cr.UretSon_FisNo = cr.SonFisNumarasi(Data.FisSeri);
                    }

                    // slip serials write begin
                    if (Data.Seri.HasItems())
                    {
                        foreach (var slSerial in Data.Seri)
                        {
                            // A serial without a quantity is added with 0. The same applies to the
                            // line serials below.
                            cr.SeriEkle(slSerial.Seri1, slSerial.Seri2, slSerial.Aciklama1, slSerial.Aciklama2, slSerial.Miktar.GetValueOrDefault(0));
                        }
                    }
                    // slip serials write end

                    cr.FisUret();
                }

                int kalemSayisi;
                kalemSayisi = cr.KalemCount();

                // It takes IdExists, the same flag that picks the key kind used by ItemExists and
                // GetItem below.
                Data.LoadDic(IdExists);

                int co = 0;
                for (int i = 0; i < kalemSayisi; i++)
                {
                    // receipt lines read...
                    SerbestUSKKalem kln = cr.KalemGetir(i);

                    // A receipt that was loaded is matched by each line's IncKeyNo. A receipt just
                    // produced by FisUret is matched by the line's original position co, e.g. the
                    // third produced line is looked up by key 2.
                    if (Data.ItemExists(IdExists ? kln.IncKeyNo : co))
                    {
                        var upk = Data.GetItem(IdExists ? kln.IncKeyNo : co);

                        upk.ToComUpdated(ref kln);

                        // The loop header never advances j, so this runs while line i still has
                        // any serials, always removing the first one, until the line has none
                        // left.
                        for (int j = 0; j < cr.KalemSeriCount(i); j++, j--)
                        {
                            cr.KalemSeriSil(i, 0);
                        }

                        if (upk.KalemSeri.isAssigned())
                        {
                            foreach (var slSerial in upk.KalemSeri)
                            {
                                cr.KalemSeriEkle(i, slSerial.Seri1, slSerial.Seri2, slSerial.Aciklama1, slSerial.Aciklama2, slSerial.Miktar.GetValueOrDefault(0));
                            }
                        }
                    }
                    else
                    {
                        // Removing a line shifts the later lines down by one, so i and kalemSayisi
                        // both step back to read the next line at the same index. co is still
                        // incremented and keeps counting original positions.
                        cr.kalemSil(i);
                        i--;
                        kalemSayisi--;
                    }
                    co++;
                }

                // Posted lines not matched above are appended. Their serials are attached through
                // the index of the line just created.
                foreach (var newItem in Data.GetNewItems())
                {
                    SerbestUSKKalem kln = cr.YeniKalem(newItem.StokKodu);
                    newItem.ToCom(ref kln);

                    if (newItem.KalemSeri.HasItems())
                    {
                        foreach (var slSerial in newItem.KalemSeri)
                        {
                            cr.KalemSeriEkle(kln.Index, slSerial.Seri1, slSerial.Seri2, slSerial.Aciklama1, slSerial.Aciklama2, slSerial.Miktar.GetValueOrDefault(0));
                        }
                    }

                }

                // A false result from Kaydet becomes an exception carrying HataKodu and
                // HataMesaji. The catch below turns it into a failed result.
                if (!cr.Kaydet())
                    throw new Exception(String.Concat(cr.HataKodu, " ", cr.HataMesaji));

                // After saving, the receipt is read back by its number, so the response shows the
                // stored state. An error in that read is returned even though the save went
                // through.
                Id = cr.UretSon_FisNo;

                return GetInternalById();


            }
            catch (Exception ex)
            {
                return new TResult<FinishedGoodsReceiptWChanges>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                DisposeComObject(cr);
            }
        }

        /// <summary>
        /// Always produces and saves a new receipt from the header and serials. Unlike Save, it
        /// does not take posted lines.
        /// </summary>
        public TResult<FinishedGoodsReceiptWChanges> ReceiptProduce()
        {
            SerbestUSK cr = null;
            try
            {
                cr = Auth.NKernel.yeniSerbestUSK(Auth.NSirket);
                if (UseTrans)
                    cr.TransactSupport = false;

                // create new slip receipt
                if (Data.BelgeTipi.HasValue)
                    cr.BelgeTipi = (TBelgeTipi)Data.BelgeTipi.Value.ToJEnum();
                // slip header write begin
                Data.ToCom(ref cr);

                if (Data.FisSeri.isAssigned())
                {
                    cr.UretSon_FisNo = cr.SonFisNumarasi(Data.FisSeri);
                }

                // slip serials write begin
                if (Data.Seri.HasItems())
                {
                    foreach (var slSerial in Data.Seri)
                    {
                        cr.SeriEkle(slSerial.Seri1, slSerial.Seri2, slSerial.Aciklama1, slSerial.Aciklama2, slSerial.Miktar.GetValueOrDefault(0));
                    }
                }

                bool Success = false;
                // Kaydet runs only when FisUret returned true.
                if (cr.FisUret() && cr.Kaydet())
                    Success = true;

                if (!Success)
                {
                    // On failure, the unsaved receipt is read back from the object and returned
                    // with HataKodu and HataMesaji, so the caller sees what was built.
                    var resData = new FinishedGoodsReceiptWChanges();
                    resData.ToJson(cr);
                    // slip header end
                    if (!(resData.AltRecKullan.isAssigned() && ModelCommon.GetValue(resData.AltRecKullan)))
                        resData.AltRecNo = null;

                    // slip serials begin
                    if (cr.SeriSayisi > 0)
                    {
                        ItemSlipLineSeries docSeriesX = null;
                        resData.Seri = new List<ItemSlipLineSeries>();
                        for (int i = 0; i < cr.SeriSayisi; i++)
                        {
                            var slX = cr.SeriOku(i);
                            docSeriesX = new ItemSlipLineSeries();
                            docSeriesX.ToJson(slX);
                            resData.Seri.Add(docSeriesX);
                        }
                    }
                    // slip serials end

                    // slip lines begin
                    var kalemSayisi = cr.KalemCount();
                    if (kalemSayisi > 0)
                    {
                        resData.Kalem = new List<FinishedGoodsReceiptWChangesLines>();
                        FinishedGoodsReceiptWChangesLines docLinesX = null;
                        for (int i = 0; i < kalemSayisi; i++)
                        {
                            var kalemX = cr.KalemGetir(i);

                            docLinesX = new FinishedGoodsReceiptWChangesLines();
                            docLinesX.ToJson(kalemX);

                            var seriSayisi = cr.KalemSeriCount(i);
                            if (seriSayisi > 0)
                            {
                                docLinesX.KalemSeri = new List<ItemSlipLineSeries>();
                                ItemSlipLineSeries slItemSerials = null;
                                for (int j = 0; j < seriSayisi; j++)
                                {
                                    var slX = cr.KalemSeriGetir(i, j);

                                    slItemSerials = new ItemSlipLineSeries();
                                    slItemSerials.ToJson(slX);

                                    docLinesX.KalemSeri.Add(slItemSerials);


                                }
                            }

                            resData.Kalem.Add(docLinesX);
                        }
                    }

                    return new TResult<FinishedGoodsReceiptWChanges>(resData, this.Query.qpm)
                    {
                        IsSuccessful = false,
                        ErrorCode = cr.HataKodu.ToString(),
                        ErrorDesc = cr.HataMesaji
                    };
                }
                else
                {
                    Id = cr.UretSon_FisNo;
                    return GetInternalById();
                }

            }
            catch (Exception ex)
            {
                return new TResult<FinishedGoodsReceiptWChanges>(ErrorHelper.ErrorCode.RESPONSE_IS_FAILED, ex);
            }
            finally
            {
                DisposeComObject(cr);
            }
        }
    }
}
