/*
 * Serves document operations (list, read one, create, calculate, delete, numbering, conversions,
 * printing, e-mail and code or number changes) for the item slip model, mostly by driving
 * NetOpenX50 COM document objects. Each COM-based method creates its document through
 * Auth.NKernel.yeniFatura and releases every COM object it touches in a finally block through
 * DisposeComObject. Only listing uses SQL, through a connection and the shared Query. Input comes
 * from inherited state: Params "dto", Data, Id and UseTrans. PostInternal, IrsToFat and
 * SiparisToIrsFat write Id as "type;number;customer" and then call GetInternalById, so their
 * response is a fresh read of the stored document.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Data;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Extention;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Dorlevel
{
    /// <summary>
    /// Business layer for ItemSlips; every public method returns a TResult or TSelectData and turns
    /// any exception into ErrorHelper.ErrorCode.QUERY_ERROR instead of throwing, except where input
    /// conversion runs before the try.
    /// </summary>
    public class FaturaBll : BaseBll<ItemSlips>, IBaseBll<ItemSlips>
    {
        /// <summary>
        /// Hands the task parameters to BaseBll, which supplies Params, Data, Id, Query, Auth and
        /// UseTrans to every method here.
        /// </summary>
        public FaturaBll(TaskParams prms) : base(prms)
        {

        }

        /// <summary>
        /// Lists documents of one type by SQL: one query returns the total count and the header
        /// rows, then a detail query per header loads its lines; series rows are not read on this
        /// path.
        /// </summary>
        public TSelectData<ItemSlips> GetInternal()
        {
            // The dto is the document type itself; every table name, header filter and line filter
            // below is derived from it.
            JTFaturaTip? tip = Params.Get("dto");
            var _data = new List<ItemSlips>();
            Conn conn = null;
            try
            {
                conn = GetConnection();

                // Works on a copy so the type condition and generated SQL do not leak into the
                // shared Query, whose qpm is still what goes back with the result.
                var query = Query.Copy();
                // Adds the type-specific header condition from getTipWhereConditions to the
                // caller's filter, e.g. ftDepo appends " Tip = '9' AND YEDEK = 'X'".
                query.qpm.FilterAppendCondition(getTipWhereConditions(tip));
                query.GenerateSelectQuery(typeof(ItemSlipsHeader), tip.GetTableName());

                // Depot and warehouse transfer types keep their lines under different type codes
                // than the header, so their line filter is built differently below.
                var IRS2FAT = tip.Contains("ftDepo", "ftLokalDepo", "ftAmbarG", "ftAmbarC");
                int rowCount = 0;
                // Count and select run as one batch separated by ';', giving table 0 with the
                // count and table 1 with the header rows.
                using (var ds = conn.ReadDataAsDS(query.LastCountQuery + ";" + query.LastQuery))
                {
                    // The total comes from the count query, not from the rows read, so it can
                    // exceed the number of documents returned when paging applies.
                    rowCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    // With no second table no documents are built, and an empty list is returned
                    // with the count.
                    if (ds.Tables.Count > 1)
                    {
                        var dt = ds.Tables[1];
                        var queryDetail = Query.Copy();
                        // A reset copy is used as the line query so none of the header filter or
                        // paging carries into the line reads.
                        queryDetail.Reset();

                        ItemSlips fatrs = null;
                        foreach (DataRow dr in dt.Rows)
                        {
                            fatrs = new ItemSlips();
                            fatrs.FatUst = new ItemSlipsHeader();
                            fatrs.FatUst.ToJson(dr);
                            // Ordinary types match lines on document number, the same type code
                            // and the customer code; single quotes in values are doubled, so
                            // "AB'1" becomes 'AB''1' inside the literal.
                            if (!IRS2FAT)
                            {
                                // Overwritten for every header, so each line query sees only its
                                // own document's filter.
                                queryDetail.qpm.Filter = $"STra_FATIRSNO='{fatrs.FatUst.FATIRS_NO?.Replace("'", "''")}' AND STra_FTIRSIP='{fatrs.FatUst.Tip.GetValue()}' AND STra_ACIK='{fatrs.FatUst.CariKod?.Replace("'", "''")}'";
                            }
                            else
                            {
                                // Lines of depot types are matched on type codes 8 and 9; for both
                                // warehouse types the IN list holds only the empty string.
                                var irCondition = tip.Contains("ftLokalDepo", "ftDepo") ? "'8','9'" : $"''";
                                // Picks the line-level flag test per type: ftAmbarG gives C_YEDEK6
                                // ='D', ftAmbarC gives C_YEDEK6 IS NULL, the depot types give
                                // C_YEDEK6 ='X'; e.g. ftLokalDepo with number A1 yields
                                // "STra_FATIRSNO='A1' AND STra_FTIRSIP IN ('8','9') AND C_YEDEK6
                                // ='X'".
                                var dValue = tip == JTFaturaTip.ftAmbarG ? "='D'" : tip == JTFaturaTip.ftAmbarC ? " IS NULL" : "='X'";
                                queryDetail.qpm.Filter = $"STra_FATIRSNO='{fatrs.FatUst.FATIRS_NO?.Replace("'", "''")}' AND STra_FTIRSIP IN ({irCondition}) AND C_YEDEK6 {dValue}";
                            }
                            //sql sorgusu olusturur
                            using (var dtKalem = conn.ReadDataAsDT(queryDetail.GenerateSimpleQuery(typeof(ItemSlipLines), tip.GetSubTableName())))
                            {
                                // Kalems is always set, so a document without matching lines comes
                                // back with an empty list rather than null.
                                fatrs.Kalems = new List<ItemSlipLines>();
                                if (dtKalem.Rows.Count > 0)
                                {
                                    ItemSlipLines kalem = null;
                                    // take kalem from query
                                    foreach (DataRow drKalem in dtKalem.Rows)
                                    {
                                        kalem = new ItemSlipLines();
                                        kalem.ToJson(drKalem);
                                        fatrs.Kalems.Add(kalem);
                                    }
                                }
                            }
                            _data.Add(fatrs);
                        }
                    }
                }

                // Pairs the documents with the original Query paging parameters and the total from
                // the count query.
                return new TSelectData<ItemSlips>(_data, Query.qpm, rowCount);
            }
            catch (Exception ex)
            {
                // Any failure in connecting, querying or mapping ends in one QUERY_ERROR result;
                // documents built so far are dropped.
                return new TSelectData<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                // The connection is only disposed when it was actually obtained, so a failure
                // inside GetConnection does not lead to a second error here.
                if (conn.isAssigned())
                    conn.Dispose();
            }

        }

        /// <summary>
        /// Reads one document through the COM object and maps its header, lines and each line's
        /// serial entries; used directly and as the final step after saving or converting.
        /// </summary>
        public TResult<ItemSlips> GetInternalById()
        {
            var dtoParam = new ItemSlipsParam();
            var dto = Params.Get("dto");

            // A typed ItemSlipsParam in dto takes precedence; otherwise Id, formatted
            // "type;number;customer", is split on ';' and handed to SetParam.
            if (dto != null && dto.GetType() == typeof(ItemSlipsParam))
            {
                dtoParam = dto;
            }
            else
            {
                // This runs before the try, so a missing or malformed Id throws to the caller
                // instead of producing a QUERY_ERROR result.
                dtoParam.SetParam(((string)Id).Split(';'));
            }

            var _data = new ItemSlips();
            Fatura fatura = null;
            FatUst fatUst = null;
            FatKalem kalem = null;
            KalemSeri kalemSeri = null;

            try
            {
                // When no document object comes back, the mapping is skipped and a result with an
                // empty ItemSlips is returned.
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (fatura.isAssigned())
                {
                    // The header must be read before OkuKalem, and both before Ust(), so the
                    // header and line objects hold the stored document.
                    fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                    fatura.OkuKalem();
                    fatUst = fatura.Ust();

                    // Document-level fields are mapped first; FatUst and Kalems are then set
                    // explicitly from the header object and the line loop.
                    _data.ToJson(fatura);

                    _data.FatUst = new ItemSlipsHeader();
                    _data.FatUst.ToJson(fatUst);

                    _data.Kalems = new List<ItemSlipLines>();
                    ItemSlipLines ItemSlipLine = null;
                    // Lines are fetched by zero-based index from 0 to KalemAdedi-1; with three
                    // lines, indexes 0, 1 and 2 are read.
                    for (int i = 0; i < fatura.KalemAdedi; i++)
                    {
                        ItemSlipLine = new ItemSlipLines();
                        // The previous line's COM object is released before the next is fetched;
                        // the last one is released in the finally block.
                        DisposeComObject(kalem);
                        kalem = null;
                        kalem = fatura.get_Kalem(i);
                        ItemSlipLine.ToJson(kalem);

                        ItemSlipLine.KalemSeri = new List<ItemSlipLineSeries>();
                        ItemSlipLineSeries ItemSlipSeries = null;
                        // Serial entries are read per line by index up to SeriSayisi; a line
                        // without serials keeps an empty KalemSeri list.
                        for (int j = 0; j < kalem.SeriSayisi; j++)
                        {
                            ItemSlipSeries = new ItemSlipLineSeries();
                            DisposeComObject(kalemSeri);
                            kalemSeri = null;
                            // SeriOku is reached through the IFatKalem interface and each earlier
                            // serial object is released before the next read.
                            kalemSeri = ((IFatKalem)kalem).SeriOku(j);
                            ItemSlipSeries.ToJson(kalemSeri);

                            ItemSlipLine.KalemSeri.Add(ItemSlipSeries);
                        }

                        _data.Kalems.Add(ItemSlipLine);
                    }
                }
                return new TResult<ItemSlips>(_data, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                // Release runs from the innermost object to the document itself, in both success
                // and error cases.
                DisposeComObject(kalemSeri);
                DisposeComObject(kalem);
                DisposeComObject(fatUst);
                DisposeComObject(fatura);
            }

        }

        /// <summary>
        /// Creates and saves a new document from Data: header, lines with serials, line notes,
        /// assortments and packs, then collections, then returns the stored document by reading it
        /// back.
        /// </summary>
        public TResult<ItemSlips> PostInternal()
        {
            var itemSlip = new ItemSlips();
            Fatura fatura = null;
            FatUst fatUst = null;
            FatKalem kalem = null;
            HizliTahsilat hizliTahsilat = null;
            IKalemDetay kalemDetay = null;
            try
            {
                //Dorlevel belgesi oluşturur.
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, (Data.FaturaTip.isAssigned() ? Data.FaturaTip : Data.FatUst.Tip).Value);
                // With UseTrans set, the document's own transaction support is switched off before
                // any field is written.
                if (UseTrans)
                    fatura.TransactSupport = false;

                // The header object is fetched once here and filled below; its FATIRS_NO and
                // CariKod later build the Id used for the read-back.
                fatUst = fatura.Ust();

                // Document-level fields are copied before the header so the header values written
                // next are applied afterwards.
                Data.ToCom(ref fatura);

                if (Data.FatUst.isAssigned())
                {
                    Data.FatUst.ToCom(ref fatUst);

                    fatura.EPostaGonderilsin = false;
                    // The cash-register option is copied only for the cash retail header type and
                    // only when the request carries it.
                    if (Data.KasayaIslenmesin != null && Data.FatUst.TIPI == JTFaturaTipi.ftKasaPerakende)
                        fatura.KasayaIslenmesin = Data.KasayaIslenmesin.Value;

                    //update belge no
                    if (Data.FatUst.FATIRS_NO.isNotAssigned() && Data.Seri.isAssigned())
                    {
                        //eFatura Seri Kontrol
                        if (fatUst.EfaturaCarisiMi && fatura.FaturaTip.Contains("ftSFat", "ftAFat"))
                        {
                            // A number is generated only when the request gives no document number
                            // but gives a series; e-invoice numbering applies when the customer is
                            // an e-invoice customer and the type is ftSFat or ftAFat, all other
                            // cases use YeniNumara.
                            fatUst.FATIRS_NO = fatura.YeniEfaturaNumara(Data.Seri);
                        }
                        else
                        {
                            fatUst.FATIRS_NO = fatura.YeniNumara(Data.Seri);
                        }
                    }
                }

                // Each request line becomes a new COM line created from its stock code, and its
                // fields are copied onto it before serials, notes and assortments are added.
                if (Data.Kalems.isAssigned())
                {
                    foreach (var kalemR in Data.Kalems)
                    {
                        // Each loop pass releases the previous line object before creating the
                        // next one, so only one line object is held at a time.
                        DisposeComObject(kalem);
                        kalem = null;
                        kalem = fatura.kalemYeni(kalemR.StokKodu);
                        kalemR.ToCom(ref kalem);

                        //seri takibi
                        if (kalemR.SeriTakibi.isAssigned() && kalemR.SeriTakibi == "E" && kalemR.KalemSeri.isAssigned())
                        {
                            foreach (var seri in kalemR.KalemSeri)
                            {
                                // Serials are added only when SeriTakibi is "E" and a serial list
                                // exists; Miktar.Value throws if a serial has no quantity.
                                kalem.SeriEkle(seri.Seri1, seri.Seri2, seri.Aciklama1, seri.Aciklama2, seri.Miktar.Value);
                            }
                        }

                        //satır bazı açıklama
                        if (kalemR.SatirBaziAciks.isAssigned())
                        {
                            // Line notes are written to slots 1 to 10 from list items 0 to 9; with
                            // 12 notes only the first 10 are used, with 3 notes slots 1 to 3 are
                            // filled.
                            for (int i = 1; i <= (kalemR.SatirBaziAciks.Count > 10 ? 10 : kalemR.SatirBaziAciks.Count); i++)
                            {
                                kalem.set_SatirBaziAcik(i, kalemR.SatirBaziAciks[i - 1]);
                            }
                        }
                        //asorti
                        //asorti kalemi ise fiyat vb. degerler ontanimlidir.
                        if (kalemR.Asorti.HasItems())
                        {
                            foreach (var assor in kalemR.Asorti)
                            {
                                //asorti stok kodu olusturma
                                kalem.AsortiKalemIsle(assor.AsortiKod, assor.AozDegerKod, assor.SetMiktar, assor.Fiyat);
                            }
                        }
                        //set stok satılış
                        //setstok satış islemi bitmeden depo bakiye sorgulamaz
                        if (kalem.KoliStok) kalem.KarmaKoliIsle();
                    }
                }

                // Each collection entry creates its own quick-collection object on the document
                // and copies its fields onto it; the previous object is released first.
                if (Data.Tahsilats.isAssigned())
                {
                    foreach (var tahs in Data.Tahsilats)
                    {
                        DisposeComObject(hizliTahsilat);
                        hizliTahsilat = null;
                        hizliTahsilat = fatura.tahsilatYeni();
                        tahs.ToCom(ref hizliTahsilat);
                    }
                }

                // Saves the document; everything set above must be in place before this call.
                fatura.kayitYeni();

                // Builds the read-back key in the "type;number;customer" form that GetInternalById
                // splits, taking the number and customer from the COM header.
                Id = $"{(Data.FatUst.Tip.isAssigned() ? Data.FatUst.Tip : Data.FaturaTip)};{fatUst.FATIRS_NO};{fatUst.CariKod}";

                // The result is a fresh read of the saved document, so computed values and
                // generated numbers appear in the response.
                return GetInternalById();
            }
            catch (Exception ex)
            {
                return new TResult<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                // All COM objects are released here whether saving succeeded or not, lines and
                // collections before the header and document.
                DisposeComObject(kalemDetay);
                DisposeComObject(hizliTahsilat);
                DisposeComObject(kalem);
                DisposeComObject(fatUst);
                DisposeComObject(fatura);
            }

        }

        /// <summary>
        /// Full replace is not offered; the caller always gets UNSUPPORTED_METHOD.
        /// </summary>
        public TResult<ItemSlips> PutInternal()
        {
            return new TResult<ItemSlips>(ErrorHelper.ErrorCode.UNSUPPORTED_METHOD, null);
        }

        public TResult<ItemSlips> PatchInternal()
        {
            return new TResult<ItemSlips>(ErrorHelper.ErrorCode.UNSUPPORTED_METHOD, null);
        }

        /// <summary>
        /// Deletes a stored document found by type, number and customer, and returns success with
        /// empty Data once kayitSil completes.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            var dtoParam = new ItemSlipsParam();
            var dto = Params.Get("dto");

            // Same key resolution as GetInternalById: a typed ItemSlipsParam in dto, otherwise Id
            // split on ';'.
            if ((dto != null && dto.GetType() == typeof(ItemSlipsParam)))
            {
                dtoParam = dto;
            }
            else
            {
                dtoParam.SetParam(((string)Id).Split(';'));
            }

            Fatura fatura = null;

            try
            {
                //Dorlevel belgesi oluşturur.
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                // The header and lines are read first so that kayitSil acts on the loaded
                // document.
                if (fatura.isAssigned())
                {
                    fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                    fatura.OkuKalem();

                    //delete fatura
                    fatura.kayitSil();
                }
                // Success carries an empty string as Data; failures come back as QUERY_ERROR from
                // the catch block.
                return new TResult<string>()
                {
                    Data = "",
                    IsSuccessful = true
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Builds a document from Data the same way as PostInternal, runs the calculations and
        /// returns the computed document without saving it, since kayitYeni is not called and no
        /// number is generated.
        /// </summary>
        public TResult<ItemSlips> Calculate()
        {
            var itemSlip = new ItemSlips();
            Fatura fatura = null;
            FatUst fatUst = null;
            FatKalem kalem = null;
            HizliTahsilat hizliTahsilat = null;
            IKalemDetay kalemDetay = null;
            KalemSeri seri = null;

            try
            {
                // Type selection matches PostInternal: FaturaTip first, otherwise the header Tip;
                // TransactSupport is not changed here.
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, (Data.FaturaTip.isAssigned() ? Data.FaturaTip : Data.FatUst.Tip).Value);

                fatUst = fatura.Ust();

                // Field copying runs in the same order as in PostInternal, so a request that
                // calculates correctly here maps the same way when posted.
                Data.ToCom(ref fatura);

                if (Data.FatUst.isAssigned())
                {
                    Data.FatUst.ToCom(ref fatUst);

                    fatura.EPostaGonderilsin = false;
                    if (Data.KasayaIslenmesin != null && Data.FatUst.TIPI == JTFaturaTipi.ftKasaPerakende)
                        fatura.KasayaIslenmesin = Data.KasayaIslenmesin.Value;
                }

                if (Data.Kalems.isAssigned())
                {
                    foreach (var kalemR in Data.Kalems)
                    {
                        DisposeComObject(kalem);
                        kalem = null;
                        kalem = fatura.kalemYeni(kalemR.StokKodu);
                        kalemR.ToCom(ref kalem);

                        //seri takibi
                        if (kalemR.SeriTakibi.isAssigned() && kalemR.SeriTakibi == "E" && kalemR.KalemSeri.isAssigned())
                        {
                            foreach (var serir in kalemR.KalemSeri)
                            {
                                kalem.SeriEkle(serir.Seri1, serir.Seri2, serir.Aciklama1, serir.Aciklama2, serir.Miktar.Value);
                            }
                        }

                        //satır bazı açıklama
                        if (kalemR.SatirBaziAciks.isAssigned())
                        {
                            for (int i = 1; i <= (kalemR.SatirBaziAciks.Count > 10 ? 10 : kalemR.SatirBaziAciks.Count); i++)
                            {
                                kalem.set_SatirBaziAcik(i, kalemR.SatirBaziAciks[i - 1]);
                            }
                        }
                        //asorti
                        //asorti kalemi ise miktar vb. degerler ontanimlidir.
                        if (kalemR.Asorti.HasItems())
                        {
                            foreach (var assor in kalemR.Asorti)
                            {
                                //asorti stok kodu olusturma
                                kalem.AsortiKalemIsle(assor.AsortiKod, assor.AozDegerKod, assor.SetMiktar, assor.Fiyat);
                            }
                        }
                        //set stok satılış
                        //setstok satış islemi bitmeden depo bakiye sorgulamaz
                        if (kalem.KoliStok) kalem.KarmaKoliIsle();
                    }
                }

                if (Data.Tahsilats.isAssigned())
                {
                    foreach (var tahs in Data.Tahsilats)
                    {
                        DisposeComObject(hizliTahsilat);
                        hizliTahsilat = null;
                        hizliTahsilat = fatura.tahsilatYeni();
                        tahs.ToCom(ref hizliTahsilat);
                    }
                }

                //calculated
                fatura.HesaplamalariYap();

                // The header is fetched again after HesaplamalariYap so the mapped header carries
                // the calculated totals.
                fatUst = fatura.Ust();

                // Mapping follows GetInternalById: document fields, then header, then each line
                // with its serials.
                itemSlip.ToJson(fatura);

                itemSlip.FatUst = new ItemSlipsHeader();
                itemSlip.FatUst.ToJson(fatUst);

                itemSlip.Kalems = new List<ItemSlipLines>();
                ItemSlipLines ItemSlipLine = null;
                for (int i = 0; i < fatura.KalemAdedi; i++)
                {
                    ItemSlipLine = new ItemSlipLines();
                    DisposeComObject(kalem);
                    kalem = null;
                    kalem = fatura.get_Kalem(i);
                    ItemSlipLine.ToJson(kalem);

                    ItemSlipLine.KalemSeri = new List<ItemSlipLineSeries>();
                    ItemSlipLineSeries ItemSlipSeries = null;
                    for (int j = 0; j < kalem.SeriSayisi; j++)
                    {
                        ItemSlipSeries = new ItemSlipLineSeries();
                        DisposeComObject(seri);
                        seri = null;
                        seri = ((IFatKalem)kalem).SeriOku(j);
                        ItemSlipSeries.ToJson(seri);

                        ItemSlipLine.KalemSeri.Add(ItemSlipSeries);
                    }

                    itemSlip.Kalems.Add(ItemSlipLine);
                }

                // A second list, YedekKalems, is filled from get_YedekKalem for indexes 0 to
                // KalemAdedi-1 and mapped with the same serial handling as the main lines.
                itemSlip.YedekKalems = new List<ItemSlipLines>();
                ItemSlipLines ItemSlipYedekLine = null;
                for (int i = 0; i < fatura.KalemAdedi; i++)
                {
                    ItemSlipYedekLine = new ItemSlipLines();
                    DisposeComObject(kalem);
                    kalem = null;
                    kalem = fatura.get_YedekKalem(i);
                    ItemSlipYedekLine.ToJson(kalem);

                    ItemSlipYedekLine.KalemSeri = new List<ItemSlipLineSeries>();
                    ItemSlipLineSeries ItemSlipSeries = null;
                    for (int j = 0; j < kalem.SeriSayisi; j++)
                    {
                        ItemSlipSeries = new ItemSlipLineSeries();
                        DisposeComObject(seri);
                        seri = null;
                        seri = ((IFatKalem)kalem).SeriOku(j);
                        ItemSlipSeries.ToJson(seri);

                        ItemSlipYedekLine.KalemSeri.Add(ItemSlipSeries);
                    }

                    itemSlip.YedekKalems.Add(ItemSlipYedekLine);
                }

                // Returns the computed document with the shared Query parameters; no record is
                // written.
                return new TResult<ItemSlips>(itemSlip, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(seri);
                DisposeComObject(kalemDetay);
                DisposeComObject(hizliTahsilat);
                DisposeComObject(kalem);
                DisposeComObject(fatUst);
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Loads a stored document and returns the HTML produced by GetFaturaHTML for the code in
        /// dto.
        /// </summary>
        public TResult<string> GetHtmlItemSlips()
        {
            ItemSlipsCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            FatUst fatUst = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                var html = "";
                if (fatura.isAssigned())
                {
                    fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                    fatura.OkuKalem();
                    fatUst = fatura.Ust();

                    // The html stays an empty string when no document object is created, and
                    // success is still returned.
                    html = fatura.GetFaturaHTML(dtoParam.Code);
                }
                // The HTML text is returned as Data without further processing.
                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = html
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatUst);
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Returns the next e-invoice number for the series passed in Code; no document is read or
        /// saved.
        /// </summary>
        public TResult<string> NewEItemSlipsNumber()
        {
            ItemSlipsCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                string documentNumber = "";
                if (fatura.isAssigned())
                {
                    // documentNumber stays empty if the document object is not created.
                    documentNumber = fatura.YeniEfaturaNumara(dtoParam.Code);
                }
                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = documentNumber
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Same flow as NewEItemSlipsNumber, but through YeniNumara, the numbering used for
        /// ordinary documents in PostInternal.
        /// </summary>
        public TResult<string> NewNumber()
        {
            ItemSlipsCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                string documentNumber = "";
                if (fatura.isAssigned())
                {
                    // The series or prefix in Code is passed through unchanged to YeniNumara.
                    documentNumber = fatura.YeniNumara(dtoParam.Code);
                }
                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = documentNumber
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Returns the value NoArtiBir gives for the number passed in Code, through the same flow
        /// as the other numbering methods.
        /// </summary>
        public TResult<string> IncrementNumber()
        {
            ItemSlipsCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                string documentNumber = "";
                if (fatura.isAssigned())
                {
                    // documentNumber stays empty if the document object is not created.
                    documentNumber = fatura.NoArtiBir(dtoParam.Code);
                }
                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = documentNumber
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }

        }

        /// <summary>
        /// Converts a stored source document into a new target document whose type and header come
        /// from dto.ItemSlip, then returns the target by reading it back.
        /// </summary>
        public TResult<ItemSlips> IrsToFat()
        {
            ItemSlipsDetailParam dtoParam = Params.Get("dto");

            var itemSlip = dtoParam.ItemSlip;

            Fatura fatura = null;
            Fatura desFatura = null;
            FatUst desFatUst = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                // Target type selection follows PostInternal: FaturaTip if set, otherwise the
                // header Tip.
                desFatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, (itemSlip.FaturaTip.isAssigned() ? itemSlip.FaturaTip : itemSlip.FatUst.Tip).Value);
                if (UseTrans)
                    desFatura.TransactSupport = false;

                // Document fields and header are copied onto the target before the source is read
                // and converted.
                itemSlip.ToCom(ref desFatura);


                desFatUst = desFatura.Ust();
                itemSlip.FatUst.ToCom(ref desFatUst);

                // The source must be fully loaded, header and lines, before Irsaliye2Fatura uses
                // it.
                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                fatura.OkuKalem();

                //fatura cevir
                fatura.Irsaliye2Fatura(desFatura);

                // The read-back key uses the number given in the request header and the source
                // customer code, so it only finds the target when the request supplies that
                // number.
                Id = $"{(itemSlip.FaturaTip.isAssigned() ? itemSlip.FaturaTip : itemSlip.FatUst.Tip)};{itemSlip.FatUst.FATIRS_NO};{dtoParam.CustomerCode}";

                // Reads the converted document back through GetInternalById.
                return GetInternalById();
            }
            catch (Exception ex)
            {
                return new TResult<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(desFatUst);
                DisposeComObject(desFatura);
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Converts a stored order into a dispatch or invoice document; the flow matches IrsToFat
        /// except that Siparis2IrsFat performs the conversion.
        /// </summary>
        public TResult<ItemSlips> SiparisToIrsFat()
        {
            ItemSlipsDetailParam dtoParam = Params.Get("dto");

            var itemSlip = dtoParam.ItemSlip;

            Fatura fatura = null;
            Fatura desFatura = null;
            FatUst desFatUst = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                desFatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, (itemSlip.FaturaTip.isAssigned() ? itemSlip.FaturaTip : itemSlip.FatUst.Tip).Value);
                if (UseTrans)
                    desFatura.TransactSupport = false;

                itemSlip.ToCom(ref desFatura);

                desFatUst = desFatura.Ust();
                itemSlip.FatUst.ToCom(ref desFatUst);

                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                fatura.OkuKalem();

                //siparis cevir
                fatura.Siparis2IrsFat(desFatura);

                // Key built the same way as in IrsToFat: target type, requested number and source
                // customer code.
                Id = $"{(itemSlip.FaturaTip.isAssigned() ? itemSlip.FaturaTip : itemSlip.FatUst.Tip)};{itemSlip.FatUst.FATIRS_NO};{dtoParam.CustomerCode}";

                return GetInternalById();
            }
            catch (Exception ex)
            {
                return new TResult<ItemSlips>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(desFatUst);
                DisposeComObject(desFatura);
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Prints a stored document with the given design and returns the text that FaturaBasimYap
        /// writes into base64Str.
        /// </summary>
        public TResult<string> Printing()
        {
            ItemSlipsPrintParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            string base64Str = string.Empty;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                // base64Str is filled through the ref argument; if the call leaves it alone, an
                // empty string is returned as Data.
                fatura.FaturaBasimYap(dtoParam.DesignNumber, dtoParam.StreamSupport, ref base64Str);

                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = base64Str
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Loads a stored document and renumbers it, optionally moving it to a new customer code,
        /// passing the delivery-code option through.
        /// </summary>
        public TResult<string> ChangeNumber()
        {
            ItemSlipsChangeNumberParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);

                if (UseTrans)
                    fatura.TransactSupport = false;

                // The document must be loaded, header and lines, before NumaraDegistir changes its
                // number.
                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                fatura.OkuKalem();

                //degistir
                fatura.NumaraDegistir(dtoParam.NewDocumentNumber, dtoParam.NewCustomerCode, dtoParam.NotChangeDeliveryCode);

                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = ""
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Loads a stored document and sends it by e-mail using the design number in Code.
        /// </summary>
        public TResult<string> SendEMailDesign()
        {
            ItemSlipsCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                fatura.OkuKalem();
                // Code is converted to an int inside the try, so a non-numeric code ends in a
                // QUERY_ERROR result.
                fatura.DizaynEpostaGonder(Convert.ToInt32(dtoParam.Code));
                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = ""
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Loads a stored document and moves it to a new customer code, with the
        /// dependent-customer, delivery-code and additional-field options taken from dto.
        /// </summary>
        public TResult<string> ChangeCode()
        {
            ItemSlipsChangeCodeParam dtoParam = Params.Get("dto");

            Fatura fatura = null;
            try
            {
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, dtoParam.DocumentType);
                if (UseTrans)
                    fatura.TransactSupport = false;

                //get document
                fatura.OkuUst(dtoParam.DocumentNumber, dtoParam.CustomerCode);
                fatura.OkuKalem();

                // E-mail sending is switched off before KodDegistir runs.
                fatura.EPostaGonderilsin = false;
                //change
                fatura.KodDegistir(dtoParam.NewCustomerCode, dtoParam.DependentCustomerCode, dtoParam.ChangeDependentCustomerCode, dtoParam.NotChangeDeliveryCode, dtoParam.ChangeAdditionalField);

                return new TResult<string>()
                {
                    IsSuccessful = true,
                    Data = ""
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Returns the open amount for a contract number, worked out by a document object of type
        /// ftASip.
        /// </summary>
        public TResult<double> ContractsOpenPrice()
        {
            // The dto is converted before the try: null becomes 0, and a non-numeric value throws
            // to the caller rather than becoming QUERY_ERROR.
            int code = Convert.ToInt32(Params.Get("dto"));

            Fatura fatura = null;
            try
            {
                // No document is read; the object only serves as the entry point for
                // BaglantiAcikTutar.
                fatura = (Fatura)Auth.NKernel.yeniFatura(Auth.NSirket, TFaturaTip.ftASip);

                //fiyat hesap
                var price = fatura.BaglantiAcikTutar(code);

                return new TResult<double>()
                {
                    IsSuccessful = true,
                    Data = price
                };
            }
            catch (Exception ex)
            {
                return new TResult<double>(ErrorHelper.ErrorCode.QUERY_ERROR, ex);
            }
            finally
            {
                DisposeComObject(fatura);
            }
        }

        /// <summary>
        /// Builds the header-level type condition for GetInternal, pairing type codes with the
        /// YEDEK flag for the warehouse and depot types.
        /// </summary>
        private string getTipWhereConditions(JTFaturaTip? tip)
        {
            string result = "";
            if (tip == JTFaturaTip.ftAmbarC)
            {
                // ftAmbarC covers both codes 8 and 9 with an empty YEDEK, ftAmbarG is code 8 with
                // 'D', ftDepo is code 9 with 'X', and ftLokalDepo is code 8 with 'X'.
                result = " Tip IN ('8','9') AND YEDEK IS NULL";
            }
            else if (tip == JTFaturaTip.ftAmbarG)
            {
                result = " Tip = '8' AND YEDEK = 'D'";
            }
            else if (tip == JTFaturaTip.ftDepo)
            {
                result = " Tip = '9' AND YEDEK = 'X'";
            }
            else if (tip == JTFaturaTip.ftLokalDepo)
            {
                result = " Tip = '8' AND YEDEK = 'X'";
            }
            else
            {
                // All other types filter on their own value alone; this string has no leading
                // space, unlike the four above.
                result = $"Tip = '{tip.GetValue()}'";
            }

            return result;
        }

    }
}
