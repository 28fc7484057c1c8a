/*
 * Models one line of a producer receipt and moves it to and from the kernel's MustahsilKalem
 * through ModelCommon. ToCom passes true, and no variant passes false.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A line of a producer receipt (table TBLMUSTAHSILKALEM, kernel object MustahsilKalem).</summary>
    [DbTable("TBLMUSTAHSILKALEM", "FATIRS_NO", Sort = "SIRA")]
    public class ProducerReceiptLines : JModel
    {
        /// <summary>
        /// FATIRS_NO is the key column named in this class's DbTable attribute, as it is for
        /// ProducerReceiptHeader.
        /// </summary>
        public string FATIRS_NO { get; set; }

        public int? SIRA { get; set; }

        public string Stra_Kod { get; set; }

        public double? Stra_Miktar { get; set; }

        public double? Stra_Fiyat { get; set; }

        public int? Stra_Depo { get; set; }

        public double? Stra_StopajOrani { get; set; }

        public double? Stra_Tutar { get; set; }

        public double? Stra_Stopaj { get; set; }

        public string Stra_Aciklama { get; set; }

        public void ToJson(MustahsilKalem com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref MustahsilKalem com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
