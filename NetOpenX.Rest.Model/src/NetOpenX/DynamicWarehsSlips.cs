using System;
using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A dynamic warehouse slip: a saved document's lines placed in cells (kernel object DinamikDepo).</summary>
    public class DynamicWarehsSlips
    {
        public TDepoHareketTipi? HareketTipi { get; set; }

        public TDepoBelgeTipi? BelgeTipi { get; set; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        public List<DynWarehsSlipLines> Harekets { get; set; }

        public void ToJson(DinamikDepo com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref DinamikDepo com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }

    /// <summary>A line of the slip's document (kernel object DepoHareket).</summary>
    public class DynWarehsSlipLines
    {
        public int? Sira { get; set; }

        public string StokKodu { get; set; }

        public double? Miktar { get; set; }

        public int? DepoKodu { get; set; }

        public List<DynWarehsSlipCellLines> HucreHareketKalems { get; set; }

        public void ToJson(DepoHareket com)
        {
            ModelCommon.FromCom(this, com);
        }
    }

    /// <summary>The quantity of a line placed in a cell (kernel object HucreHareketKalem).</summary>
    public class DynWarehsSlipCellLines
    {
        public string StokKodu { get; set; }

        public string HucreKodu { get; set; }

        public double? Miktar { get; set; }

        public void ToJson(HucreHareketKalem com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref HucreHareketKalem com)
        {
            com.Miktar = Miktar ?? 0;
        }
    }
}
