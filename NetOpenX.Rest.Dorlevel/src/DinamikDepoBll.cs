/*
 * Posts a dynamic warehouse slip through a NetOpenX50 DinamikDepo object built from Data. After
 * the object prepares its movements, each movement receives the request's cell lines whose
 * StokKodu matches its own. HareketleriIsle then processes the slip. The result is a new
 * DynamicWarehsSlips read back from the object, movement by movement and cell line by cell line,
 * rather than the request data.
 */
using Newtonsoft.Json.Linq;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Dorlevel.BO;
using NetOpenX.Rest.Utils;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace NetOpenX.Rest.Dorlevel
{
    public class DinamikDepoBll : BaseBll<NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips>, IBaseBll<NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips>
    {
        public DinamikDepoBll(NetOpenX.Rest.Core.Models.TaskParams prms) : base(prms)
        {
        }

        public TResult<NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips> PostInternal()
        {
            NetOpenX50.DinamikDepo depo = null;
            NetOpenX50.DepoHareket depoHareket = null;
            NetOpenX50.HucreHareketKalem hucreHareket = null;
            try
            {
                // HareketTipi and BelgeTipi are fixed at creation, before ToCom copies the rest of
                // Data.
                depo = Auth.NKernel.yeniDinamikDepo(Auth.NSirket, Data.HareketTipi.Value, Data.BelgeTipi.Value);
                Data.ToCom(ref depo);
                // KalemleriHazirla runs before HareketAdedi is read in the loop below.
                depo.KalemleriHazirla();

                if (Data.Harekets.isAssigned())
                {
                    // Cell lines from all request movements are pooled and matched to movements by
                    // stock code alone. If two movements share stock X, and c1 belongs to the
                    // first while c2 belongs to the second, each of them receives both c1 and c2.
                    // A cell line whose stock code matches no movement is never added.
                    List<NetOpenX.Rest.Model.NetOpenX.DynWarehsSlipCellLines> hucreHarekets = Data.Harekets.SelectMany(x => x.HucreHareketKalems).ToList();
                    for (int i = 0; i < depo.HareketAdedi; i++)
                    {
                        depoHareket = depo.get_Hareket(i);
                        List<NetOpenX.Rest.Model.NetOpenX.DynWarehsSlipCellLines> locHucreHarekets = hucreHarekets.Where(x => x.StokKodu == depoHareket.StokKodu).ToList();
                        foreach (NetOpenX.Rest.Model.NetOpenX.DynWarehsSlipCellLines w in locHucreHarekets)
                        {
                            hucreHareket = depoHareket.YeniHucreHareketKalem(w.HucreKodu);
                            w.ToCom(ref hucreHareket);
                            // Each object is released right after use and set to null, so the
                            // finally does not release it a second time.
                            DisposeComObject(hucreHareket);
                            hucreHareket = null;
                        }
                        DisposeComObject(depoHareket);
                        depoHareket = null;
                    }
                }

                // Runs only after every movement has its cell lines attached.
                depo.HareketleriIsle();

                // A new object is filled so the response shows the processed slip as the object
                // holds it.
                NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips dch = new DynamicWarehsSlips() { Harekets = new List<DynWarehsSlipLines>() };
                dch.ToJson(depo);
                for (int i = 0; i < depo.HareketAdedi; i++)
                {
                    DynWarehsSlipLines dh = new DynWarehsSlipLines() { HucreHareketKalems = new List<DynWarehsSlipCellLines>() };

                    depoHareket = depo.get_Hareket(i);
                    dh.ToJson(depoHareket);
                    dch.Harekets.Add(dh);

                    for (int j = 0; j < depoHareket.HucreHareketAdedi; j++)
                    {
                        DynWarehsSlipCellLines dhh = new DynWarehsSlipCellLines();
                        hucreHareket = depoHareket.get_HucreHareketKalem(j);
                        dhh.ToJson(hucreHareket);
                        dh.HucreHareketKalems.Add(dhh);
                        DisposeComObject(hucreHareket);
                        hucreHareket = null;
                    }
                    DisposeComObject(depoHareket);
                    depoHareket = null;
                }

                return new TResult<NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips>(dch, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<NetOpenX.Rest.Model.NetOpenX.DynamicWarehsSlips>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                // Only a line object or cell line object still held when an error occurred remains here.
                DisposeComObject(hucreHareket);
                DisposeComObject(depoHareket);
                DisposeComObject(depo);
            }
        }
    }
}
