using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A VAT line of a cash record (kernel object KasaKdv); the kernel works out KDV_TUTARI when not given.</summary>
    public class JKasaKdv
    {
        public int? SIRA_NO { get; set; }

        public double? KDV_ORANI { get; set; }

        public double? MATRAH { get; set; }

        public double? KDV_TUTARI { get; set; }

        public void ToJson(KasaKdv com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref KasaKdv com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
