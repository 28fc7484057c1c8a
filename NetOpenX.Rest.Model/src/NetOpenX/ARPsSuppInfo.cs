/*
 * Carries the supplementary TBLCASABITEK record of a current account, matched to its primary
 * record by CARI_KOD. ModelCommon converts it from a NetRS row or a CariEkBilgi and back into a
 * CariEkBilgi.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The supplementary info of a current account (table TBLCASABITEK, kernel object CariEkBilgi).</summary>
    [DbTable("TBLCASABITEK", "CARI_KOD")]
    public class ARPsSuppInfo : JModel
    {
        public string CARI_KOD { get; set; }

        /// <summary>
        /// KULL1S to KULL3S are text columns, and KULL1N and KULL2N are numeric ones, matching
        /// their S and N endings and their types.
        /// </summary>
        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public string KULL3S { get; set; }

        public double? KULL1N { get; set; }

        public double? KULL2N { get; set; }

        public void ToJson(NetRS rs)
        {
            ModelCommon.FromRS(this, rs);
        }

        public void ToJson(CariEkBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref CariEkBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref CariEkBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
