// Stand-in for the ERP kernel COM library NetOpenX50: Stok, the item (stock card) record object: its primary part
// (table TBLSTSABIT) and its supplementary part (table TBLSTSABITEK).
using System;

namespace NetOpenX50
{
    /// <summary>A stock card: primary and supplementary part, read, written and deleted together.</summary>
    public class Stok : TemelEkKayit<StokTemelBilgi, StokEkBilgi>
    {
        internal Stok(Sirket sirket) : base(new StokTemelBilgi(sirket), new StokEkBilgi(sirket), "STOK_KODU")
        {
        }
    }

    /// <summary>The primary part of a stock card (table TBLSTSABIT, alias STSABIT in the kernel's filters).</summary>
    public class StokTemelBilgi : KayitNesnesi
    {
        internal StokTemelBilgi(Sirket sirket) : base(sirket, "TBLSTSABIT", "STSABIT", "STOK_KODU")
        {
        }

        public string STOK_KODU { get; set; }

        public string STOK_ADI { get; set; }

        public string GRUP_KODU { get; set; }

        public string OLCU_BR1 { get; set; }

        public double? SATIS_FIAT1 { get; set; }

        public double? ALIS_FIAT1 { get; set; }

        public double? KDV_ORANI { get; set; }

        public int? DEPO_KODU { get; set; }

        public int? SUBE_KODU { get; set; }

        public int? ISLETME_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Stamps who recorded the card and when, and its branch when none is given, then inserts it.</summary>
        public override void kayitYeni()
        {
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            SUBE_KODU = SUBE_KODU ?? Sirket.SubeKodu;
            base.kayitYeni();
        }
    }

    /// <summary>The supplementary part of a stock card (table TBLSTSABITEK).</summary>
    public class StokEkBilgi : KayitNesnesi
    {
        internal StokEkBilgi(Sirket sirket) : base(sirket, "TBLSTSABITEK", "STSABITEK", "STOK_KODU")
        {
        }

        public string STOK_KODU { get; set; }

        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public string KULL3S { get; set; }

        public double? KULL1N { get; set; }

        public double? KULL2N { get; set; }
    }
}
