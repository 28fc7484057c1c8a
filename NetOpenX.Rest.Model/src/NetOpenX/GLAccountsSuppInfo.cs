/*
 * Maps the TBLMUPLANEK record of a general-ledger account, matched to its TBLMUPLAN record by the
 * same account code, to and from the kernel's MuplanEkBilgi.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The supplementary info of a general-ledger account (table TBLMUPLANEK, kernel object MuplanEkBilgi).</summary>
    [DbTable("TBLMUPLANEK", "HESAP_KODU")]
    public class GLAccountsSuppInfo : JModel
    {
        public string Hesap_Kodu { get; set; }

        /// <summary>
        /// KULL1S and KULL2S are text columns and KULL1N is a numeric one, as their S and N endings
        /// and their types show.
        /// </summary>
        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public double? KULL1N { get; set; }

        public void ToJson(MuplanEkBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref MuplanEkBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref MuplanEkBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
