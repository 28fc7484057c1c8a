/*
 * Carries a current account's primary record, the TBLCASABIT columns keyed by CARI_KOD. It can be
 * filled from a NetRS record set, from a DataRow through the inherited JModel.ToJson, or from the
 * kernel's CariTemelBilgi, and it can be written back into a CariTemelBilgi. Each conversion is
 * handed to ModelCommon, so these methods keep no state of their own.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The primary info of a current account (table TBLCASABIT, kernel object CariTemelBilgi).</summary>
    [DbTable("TBLCASABIT", "CARI_KOD")]
    public class ARPsPrimInfo : JModel
    {
        public string CARI_KOD { get; set; }

        public string CARI_ISIM { get; set; }

        public string CARI_TIP { get; set; }

        public string GRUP_KODU { get; set; }

        public string CARI_TEL { get; set; }

        public string CARI_IL { get; set; }

        public string CARI_ADRES { get; set; }

        public string VERGI_DAIRESI { get; set; }

        public string VERGI_NUMARASI { get; set; }

        public string EMAIL { get; set; }

        public int? Sube_Kodu { get; set; }

        public int? ISLETME_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>
        /// This NetRS overload sits beside the inherited DataRow one, so the model can be filled
        /// from either kind of query result.
        /// </summary>
        public void ToJson(NetRS rs)
        {
            ModelCommon.FromRS(this, rs);
        }

        public void ToJson(CariTemelBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref CariTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref CariTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
