using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The header of a producer receipt (table TBLMUSTAHSILUST, kernel object MustahsilUst).</summary>
    [DbTable("TBLMUSTAHSILUST", "FATIRS_NO")]
    public class ProducerReceiptHeader : JModel
    {
        public string FATIRS_NO { get; set; }

        public string Cari_Kodu { get; set; }

        public DateTime? Tarih { get; set; }

        public string Aciklama { get; set; }

        /// <summary>Withholding tax rate (percent) of the lines that give none.</summary>
        public double? StopajOrani { get; set; }

        public double? BrutTutar { get; set; }

        public double? StopajTutari { get; set; }

        public double? NetTutar { get; set; }

        public string KayitYapanKul { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public void ToJson(MustahsilUst com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref MustahsilUst com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
