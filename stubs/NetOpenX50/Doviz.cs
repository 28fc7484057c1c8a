// Stand-in for the ERP kernel COM library NetOpenX50: Doviz, the currency record object (table KUR of the kernel's
// system database, keyed by SIRA), with the refresh of the exchange rates of a date, and Kur, the exchange rate
// record object (table DOVIZ, keyed by date and currency).
using System;
using System.Data.Common;

namespace NetOpenX50
{
    /// <summary>A currency (table KUR, alias KUR in the kernel's filters), keyed by SIRA.</summary>
    public class Doviz : KayitNesnesi
    {
        internal Doviz(Sirket sirket) : base(sirket, "KUR", "KUR", "SIRA")
        {
        }

        public int? SIRA { get; set; }

        public string ISIM { get; set; }

        public string ACIKLAMA { get; set; }

        /// <summary>Gives the currency the next number when it has none, then inserts it.</summary>
        public override void kayitYeni()
        {
            SIRA = SIRA ?? (int)SiraNo.Sonraki(Sirket, "KUR", "SIRA");
            base.kayitYeni();
        }

        /// <summary>
        /// Refreshes the exchange rates of a date. No rate service can be reached from here: each currency that has
        /// no rate on that date gets its latest earlier rate.
        /// </summary>
        public void DovizKurGuncelle(DateTime tarih)
        {
            using (DbConnection cnn = Sirket.Baglan())
            using (DbCommand cmd = Sirket.Komut(cnn, "INSERT INTO DOVIZ (TARIH, SIRA, DOV_ALIS, DOV_SATIS, EFF_ALIS, EFF_SATIS)"
                + " SELECT @tarih, D.SIRA, D.DOV_ALIS, D.DOV_SATIS, D.EFF_ALIS, D.EFF_SATIS FROM DOVIZ D JOIN KUR K ON K.SIRA = D.SIRA"
                + " WHERE D.TARIH = (SELECT MAX(X.TARIH) FROM DOVIZ X WHERE X.SIRA = D.SIRA AND date(X.TARIH) < date(@tarih))"
                + " AND NOT EXISTS (SELECT 1 FROM DOVIZ Y WHERE Y.SIRA = D.SIRA AND date(Y.TARIH) = date(@tarih))"))
            {
                Sirket.Parametre(cmd, "@tarih", tarih.Date);
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>An exchange rate of a currency on a date (table DOVIZ, alias DOVIZ in the kernel's filters).</summary>
    public class Kur : KayitNesnesi
    {
        internal Kur(Sirket sirket) : base(sirket, "DOVIZ", "DOVIZ", "TARIH", "SIRA")
        {
        }

        public DateTime? TARIH { get; set; }

        public int? SIRA { get; set; }

        public double? DOV_ALIS { get; set; }

        public double? DOV_SATIS { get; set; }

        public double? EFF_ALIS { get; set; }

        public double? EFF_SATIS { get; set; }
    }
}
