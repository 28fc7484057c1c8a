// Stand-in for the ERP kernel COM library NetOpenX50: the movement record objects CariHareket (current account
// movements, table TBLCAHAR) and StokHareket (stock movements, table TBLSTHAR), each keyed by a number the kernel
// gives on insert.
using System;
using System.Data.Common;

namespace NetOpenX50
{
    /// <summary>A current account movement (table TBLCAHAR), keyed by INC_KEY_NUMBER.</summary>
    public class CariHareket : KayitNesnesi
    {
        internal CariHareket(Sirket sirket) : base(sirket, "TBLCAHAR", "CAHAR", "INC_KEY_NUMBER")
        {
        }

        public long? INC_KEY_NUMBER { get; set; }

        public string CARI_KOD { get; set; }

        public DateTime? TARIH { get; set; }

        public DateTime? VADE_TARIHI { get; set; }

        public string BELGE_TIPI { get; set; }

        public string BELGE_NO { get; set; }

        public string ACIKLAMA { get; set; }

        public double? BORC { get; set; }

        public double? ALACAK { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Gives the movement the next number, stamps user, time and branch, then inserts it.</summary>
        public override void kayitYeni()
        {
            INC_KEY_NUMBER = SiraNo.Sonraki(Sirket, "TBLCAHAR", "INC_KEY_NUMBER");
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            SUBE_KODU = SUBE_KODU ?? Sirket.SubeKodu;
            base.kayitYeni();
        }
    }

    /// <summary>A stock movement (table TBLSTHAR), keyed by INCKEYNO.</summary>
    public class StokHareket : KayitNesnesi
    {
        internal StokHareket(Sirket sirket) : base(sirket, "TBLSTHAR", "STHAR", "INCKEYNO")
        {
        }

        public long? INCKEYNO { get; set; }

        public string STOK_KODU { get; set; }

        public DateTime? STHAR_TARIH { get; set; }

        /// <summary>G (in) or C (out).</summary>
        public string STHAR_GCKOD { get; set; }

        public double? STHAR_GCMIK { get; set; }

        public double? STHAR_NF { get; set; }

        public string STHAR_ACIKLAMA { get; set; }

        public string FISNO { get; set; }

        public string STHAR_FTIRSIP { get; set; }

        public string STHAR_CARIKOD { get; set; }

        public int? DEPO_KODU { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Gives the movement the next number, stamps user, time and branch, then inserts it.</summary>
        public override void kayitYeni()
        {
            INCKEYNO = SiraNo.Sonraki(Sirket, "TBLSTHAR", "INCKEYNO");
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            SUBE_KODU = SUBE_KODU ?? Sirket.SubeKodu;
            base.kayitYeni();
        }
    }

    /// <summary>The next number of a table's numbering column (the highest given plus one).</summary>
    internal static class SiraNo
    {
        internal static long Sonraki(Sirket sirket, string tablo, string alan)
        {
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, $"SELECT COALESCE(MAX({alan}), 0) + 1 FROM {tablo}"))
            {
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }
    }
}
