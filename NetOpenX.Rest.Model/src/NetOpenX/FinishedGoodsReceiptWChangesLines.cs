using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A consumption line of a finished-goods receipt (kernel object SerbestUSKKalem) with its serials.</summary>
    public class FinishedGoodsReceiptWChangesLines
    {
        /// <summary>The line's record key; a posted line gives it to change that line of a saved receipt.</summary>
        public int? IncKeyNo { get; set; }

        public string StokKodu { get; set; }

        public double? Miktar { get; set; }

        public int? DepoKodu { get; set; }

        public string Aciklama { get; set; }

        public List<ItemSlipLineSeries> KalemSeri { get; set; }

        public void ToJson(SerbestUSKKalem com)
        {
            ModelCommon.FromCom(this, com);
        }

        /// <summary>Fills a new line: what the line does not give (its warehouse) stays as the kernel made it, the receipt's.</summary>
        public void ToCom(ref SerbestUSKKalem com)
        {
            ModelCommon.ToCom(this, com, true);
        }

        public void ToComUpdated(ref SerbestUSKKalem com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
