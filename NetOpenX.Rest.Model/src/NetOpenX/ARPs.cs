using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A current account (kernel object Cari): its primary and supplementary info and whether it is shared across
    /// branches (SUBE_KODU -1) and business units (ISLETME_KODU -1).
    /// </summary>
    public class ARPs
    {
        public ARPsPrimInfo CariTemelBilgi { get; set; }

        public ARPsSuppInfo CariEkBilgi { get; set; }

        public bool? IsletmelerdeOrtak { get; set; }

        public bool? SubelerdeOrtak { get; set; }

        public void ToCom(ref Cari com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Cari com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
