using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>An exchange rate of a currency on a date (table DOVIZ, kernel object Kur); its id is "yyyy-MM-dd;SIRA".</summary>
    [DbTable("DOVIZ", "TARIH, SIRA")]
    public class ExRates : JModel
    {
        public DateTime? TARIH { get; set; }

        public int? SIRA { get; set; }

        public double? DOV_ALIS { get; set; }

        public double? DOV_SATIS { get; set; }

        public double? EFF_ALIS { get; set; }

        public double? EFF_SATIS { get; set; }

        public void ToJson(Kur com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Kur com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Kur com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
