using System;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A line of a quick collection (kernel object HizliTahsilat): how much was collected and how.</summary>
    public class MixedReceipts
    {
        public int? SiraNo { get; set; }

        public string TahsilatTipi { get; set; }

        public double? Tutar { get; set; }

        public DateTime? VadeTarihi { get; set; }

        public string Aciklama { get; set; }

        public void ToJson(HizliTahsilat com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref HizliTahsilat com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
