/*
 * Maps a TBLMUHFIS voucher line to and from the kernel's FisAnaDetay, carrying its TBLMUHFISEK
 * extra record in Additional.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A line of a general-ledger voucher (table TBLMUHFIS, kernel object FisAnaDetay) with its extra record.</summary>
    [DbTable("TBLMUHFIS", "AY_KODU, FISNO, SIRA")]
    public class GLSlipLines : JModel
    {
        /// <summary>
        /// Additional starts as an empty GLSlipLines2, so a new line always has an extra record to
        /// fill. It also means GLSlipLines2.ToJson can leave that record empty when the kernel has
        /// none.
        /// </summary>
        public GLSlipLines()
        {
            Additional = new GLSlipLines2();
        }

        public int? SIRA { get; set; }

        public string HESAP_KODU { get; set; }

        public string ACIKLAMA { get; set; }

        public double? BORC { get; set; }

        public double? ALACAK { get; set; }

        public GLSlipLines2 Additional { get; set; }

        public void ToJson(FisAnaDetay com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref FisAnaDetay com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
