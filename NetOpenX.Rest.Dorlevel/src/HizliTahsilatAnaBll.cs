/*
 * Reads, creates and deletes a cash-box receipt header and its collection lines through the COM
 * object that Auth.NKernel creates for the current company. A record is keyed by KasaKod, BelgeNo,
 * CariKod and IslemTarihi, taken either from a MixedReceiptsMainParam "dto" parameter or from Id
 * split on ';'. PostInternal writes the header and lines, sets Id from the posted data and then
 * calls GetInternalById to return the stored record. Each method releases its COM objects in
 * finally and maps any exception to NESNE_OLUSTURULAMADI.
 */
using System;
using System.Collections.Generic;
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Utils;
using NetOpenX.Rest.Model.MetaData;
using NetOpenX50;

namespace NetOpenX.Rest.Dorlevel
{
    public class HizliTahsilatAnaBll : BaseBll<MixedReceiptsMain>, IBaseBll<MixedReceiptsMain>
    {
        #region Constructor

        public HizliTahsilatAnaBll(TaskParams prms) : base(prms) { }

        #endregion Constructor

        #region GetbyId

        //GetByInternalId - Dataset içerisinden Id ile kaydı bulur
        public TResult<MixedReceiptsMain> GetInternalById()
        {
            MixedReceiptsMainParam uData = new MixedReceiptsMainParam();
            // The type check is exact, so a subclass of MixedReceiptsMainParam falls through to
            // parsing Id.
            if (Params.Get("dto") != null && Params.Get("dto").GetType() == typeof(MixedReceiptsMainParam))
            {
                uData = (MixedReceiptsMainParam)Params.Get("dto");
            }
            else
            {
                string[] _param = Id.Split(new[] { ';' }); ;
                uData.SetParam(_param);
            }

            MixedReceiptsMain ret = new MixedReceiptsMain();


            HizliTahsilatAna HizliTahsilatAnaNSnesne = null;
            try
            {
                HizliTahsilatAnaNSnesne = Auth.NKernel.YeniHizliTahsilatAna(Auth.NSirket);


                if (HizliTahsilatAnaNSnesne.isAssigned())
                {
                    // KasaKod is set on the object before Oku, which takes only the other three
                    // key parts.
                    HizliTahsilatAnaNSnesne.KasaKod = uData.KasaKod;
                    HizliTahsilatAnaNSnesne.Oku(uData.BelgeNo,uData.CariKod,uData.IslemTarihi);
                    ret.ToJson(HizliTahsilatAnaNSnesne);
                    List<MixedReceipts> liHizliTahsilat = new List<MixedReceipts>();
                    MixedReceipts oHizliTahsilat = null;
                    // One MixedReceipts is built per line index from 0 to TahsilatKalemAdedi - 1,
                    // so a header with zero lines yields an empty Tahsilats list.
                    for (int i = 0; i < HizliTahsilatAnaNSnesne.TahsilatKalemAdedi; i++)
                    {
                        oHizliTahsilat = new MixedReceipts();
                        oHizliTahsilat.ToJson(HizliTahsilatAnaNSnesne.get_Tahsilat(i));
                        liHizliTahsilat.Add(oHizliTahsilat);
                    }

                    ret.Tahsilats = liHizliTahsilat;

                }
                // If isAssigned failed, this still returns a success result holding an empty
                // MixedReceiptsMain.
                return new TResult<MixedReceiptsMain>(ret, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<MixedReceiptsMain>(ErrorHelper.ErrorCode.NESNE_OLUSTURULAMADI, ex);
            }
            finally { DisposeComObject(HizliTahsilatAnaNSnesne); }
        }

        #endregion GetbyId

        #region PostInternal

        //PostInternal - Ekleme
        public TResult<MixedReceiptsMain> PostInternal()
        {
            HizliTahsilatAna HizliTahsilatAnaNSnesne = null;
            HizliTahsilat oHizliTahsilat = null;
            try
            {
                HizliTahsilatAnaNSnesne = Auth.NKernel.YeniHizliTahsilatAna(Auth.NSirket);
                if (UseTrans)
                {
                    // When UseTrans is set, the COM object's own TransactSupport is switched off.
                    HizliTahsilatAnaNSnesne.TransactSupport = false;
                }

                Data.ToCom(ref HizliTahsilatAnaNSnesne);

                if (Data.Tahsilats.isAssigned())
                {
                    foreach (MixedReceipts post in Data.Tahsilats)
                    {
                        // Each earlier line object is released before the next is made, so only
                        // the last one is still live when the loop ends; finally releases that
                        // one.
                        DisposeComObject(oHizliTahsilat);
                        oHizliTahsilat = null;
                        // All lines are attached to the header before kayitYeni saves the record.
                        oHizliTahsilat = HizliTahsilatAnaNSnesne.tahsilatYeni();
                        post.ToCom(ref oHizliTahsilat);
                    }
                }


                HizliTahsilatAnaNSnesne.kayitYeni();
                // The key is rebuilt here, for example "K1;B1;C1;<date>". GetInternalById splits
                // it on ';' unless a MixedReceiptsMainParam "dto" parameter is present, in which
                // case that dto is read instead.
                Id = $"{Data.KasaKod};{Data.BelgeNo};{Data.CariKod};{Data.IslemTarihi}";

                return GetInternalById();
            }
            catch (Exception ex)
            {
                return new TResult<MixedReceiptsMain>(ErrorHelper.ErrorCode.NESNE_OLUSTURULAMADI, ex);
            }
            finally { DisposeComObject(oHizliTahsilat); DisposeComObject(HizliTahsilatAnaNSnesne); }
        }

        #endregion PostInternal

        #region DeleteInternal

        //DeleteInternal - Silme
        public TResult<string> DeleteInternal()
        {

            MixedReceiptsMainParam uData = new MixedReceiptsMainParam();

            if (Params.Get("dto") != null && Params.Get("dto").GetType() == typeof(MixedReceiptsMainParam))
            {
                uData = (MixedReceiptsMainParam)Params.Get("dto");
            }
            else
            {
                string[] _param = Id.Split(new[] { ';' }); ;
                uData.SetParam(_param);
            }

            HizliTahsilatAna HizliTahsilatAnaNSnesne = null;
            try
            {

                HizliTahsilatAnaNSnesne = Auth.NKernel.YeniHizliTahsilatAna(Auth.NSirket);
                if (UseTrans)
                {
                    HizliTahsilatAnaNSnesne.TransactSupport = false;
                }
                // The record is loaded with the same key steps as GetInternalById, and kayitSil
                // then removes that record.
                HizliTahsilatAnaNSnesne.KasaKod = uData.KasaKod;
                HizliTahsilatAnaNSnesne.Oku(uData.BelgeNo,uData.CariKod,uData.IslemTarihi);
                HizliTahsilatAnaNSnesne.kayitSil();

                // On success the result carries an empty string as its data.
                TResult<string> ret = new TResult<string>()
                {
                    Data = ""
                };

                return ret;
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.NESNE_OLUSTURULAMADI, ex);
            }
            finally { DisposeComObject(HizliTahsilatAnaNSnesne); }
        }

        #endregion DeleteInternal
    }
}
