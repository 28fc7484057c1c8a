// Stand-in for the ERP kernel COM library NetOpenX50: Cari, the current account (customer/supplier) record object:
// its primary part (table TBLCASABIT), its supplementary part (table TBLCASABITEK) and its risk.
using System;
using System.Data.Common;

namespace NetOpenX50
{
    /// <summary>Which risk of an account RiskBul sums from its movements.</summary>
    public enum TCariRiskTipi
    {
        /// <summary>Debit less credit.</summary>
        crtBakiye,
        /// <summary>Debit only.</summary>
        crtBorc,
        /// <summary>Credit only.</summary>
        crtAlacak
    }

    /// <summary>A current account: primary and supplementary part, read, written and deleted together.</summary>
    public class Cari : TemelEkKayit<CariTemelBilgi, CariEkBilgi>
    {
        private readonly Sirket sirket;

        internal Cari(Sirket sirket) : base(new CariTemelBilgi(sirket), new CariEkBilgi(sirket), "CARI_KOD")
        {
            this.sirket = sirket;
        }

        /// <summary>
        /// The account's risk up to a date, summed from its movements (TBLCAHAR); with ortakGruplarKumule the
        /// accounts of its group (GRUP_KODU) count too. The movements of the document named (type and number) are
        /// left out, as the risk is asked while that document is being made.
        /// </summary>
        public double RiskBul(bool ortakGruplarKumule, TCariRiskTipi riskTipi, string cariKodu, DateTime tarih, string belgeTipi, string belgeNo)
        {
            string tutar = riskTipi == TCariRiskTipi.crtBorc ? "BORC" : riskTipi == TCariRiskTipi.crtAlacak ? "ALACAK" : "BORC - ALACAK";
            string hesaplar = ortakGruplarKumule
                ? "CARI_KOD IN (SELECT G.CARI_KOD FROM TBLCASABIT G JOIN TBLCASABIT C ON G.GRUP_KODU = C.GRUP_KODU OR G.CARI_KOD = C.CARI_KOD WHERE C.CARI_KOD = @kod)"
                : "CARI_KOD = @kod";
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, $"SELECT COALESCE(SUM({tutar}), 0) FROM TBLCAHAR WHERE {hesaplar} AND date(TARIH) <= date(@tarih)"
                + " AND NOT (@belgeNo IS NOT NULL AND COALESCE(BELGE_TIPI, '') = COALESCE(@belgeTipi, '') AND COALESCE(BELGE_NO, '') = @belgeNo)"))
            {
                sirket.Parametre(cmd, "@kod", cariKodu);
                sirket.Parametre(cmd, "@tarih", tarih.ToString("yyyy-MM-dd"));
                sirket.Parametre(cmd, "@belgeTipi", belgeTipi);
                sirket.Parametre(cmd, "@belgeNo", string.IsNullOrEmpty(belgeNo) ? null : belgeNo);
                return Convert.ToDouble(cmd.ExecuteScalar());
            }
        }
    }

    /// <summary>The primary part of a current account (table TBLCASABIT, alias CASABIT in the kernel's filters).</summary>
    public class CariTemelBilgi : KayitNesnesi
    {
        internal CariTemelBilgi(Sirket sirket) : base(sirket, "TBLCASABIT", "CASABIT", "CARI_KOD")
        {
        }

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

        public int? SUBE_KODU { get; set; }

        public int? ISLETME_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Stamps who recorded the account and when, and its branch when none is given, then inserts it.</summary>
        public override void kayitYeni()
        {
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            SUBE_KODU = SUBE_KODU ?? Sirket.SubeKodu;
            base.kayitYeni();
        }
    }

    /// <summary>The supplementary part of a current account (table TBLCASABITEK).</summary>
    public class CariEkBilgi : KayitNesnesi
    {
        internal CariEkBilgi(Sirket sirket) : base(sirket, "TBLCASABITEK", "CASABITEK", "CARI_KOD")
        {
        }

        public string CARI_KOD { get; set; }

        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public string KULL3S { get; set; }

        public double? KULL1N { get; set; }

        public double? KULL2N { get; set; }
    }
}
