// Stand-in for the ERP kernel COM library NetOpenX50: Proje, the project record object (table TBLPROJE).
using System;

namespace NetOpenX50
{
    /// <summary>A project record.</summary>
    public class Proje : KayitNesnesi
    {
        internal Proje(Sirket sirket) : base(sirket, "TBLPROJE", "TBLPROJE", "PROJE_KODU")
        {
        }

        public string PROJE_KODU { get; set; }

        public string PROJE_ACIKLAMA { get; set; }

        public DateTime? BASTARIH { get; set; }

        public DateTime? BITTARIH { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Stamps who recorded the project and when, then inserts it.</summary>
        public override void kayitYeni()
        {
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            base.kayitYeni();
        }
    }
}
