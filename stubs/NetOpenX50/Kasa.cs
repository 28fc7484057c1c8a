// Stand-in for the ERP kernel COM library NetOpenX50: Kasa, the cash record object (table TBLKASA) with its VAT
// lines (TBLKASAKDV), its operations by type, cheque/note payment from the cash box and the cash box's last balance.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>Operations of a cash record: collections and payments (account or other), transfer, delete.</summary>
    public enum TKasaIslem
    {
        kiTahsilat,
        kiTahsilatT,
        kiTediye,
        kiTediyeT,
        kiVirman,
        kiSil
    }

    /// <summary>Which kind of own document a cash payment pays: a cheque or a note.</summary>
    public enum TCekSenType
    {
        tcCekOdeme,
        tcSenOdeme
    }

    /// <summary>
    /// A cash record. The operation decides its type letter and direction (G in, C out); VAT lines are kept
    /// in memory and saved with the record.
    /// </summary>
    public class Kasa : KayitNesnesi
    {
        private const string KdvTablo = "TBLKASAKDV";

        private readonly List<KasaKdv> kdvKalemler = new List<KasaKdv>();

        internal Kasa(Sirket sirket) : base(sirket, "TBLKASA", "TBLKASA", "SIRA")
        {
        }

        public int SIRA { get; set; }

        public string KSMAS_KOD { get; set; }

        public DateTime? TARIH { get; set; }

        public string FISNO { get; set; }

        public string IO { get; set; }

        public string TIP { get; set; }

        public string KOD { get; set; }

        public string ACIKLAMA { get; set; }

        public double TUTAR { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public int KdvKalemAdedi
        {
            get { return kdvKalemler.Count; }
        }

        public KasaKdv KasaKalemYeni()
        {
            var kalem = new KasaKdv { SIRA_NO = kdvKalemler.Count + 1 };
            kdvKalemler.Add(kalem);
            return kalem;
        }

        public KasaKdv get_KdvKalem(int index)
        {
            return kdvKalemler[index];
        }

        /// <summary>Opens a selection or moves in it; a record moved to comes with its VAT lines.</summary>
        public new bool kayitOku(TOkumaTipi tip = TOkumaTipi.otIlk, string filtre = "")
        {
            bool okundu = base.kayitOku(tip, filtre);
            kdvKalemler.Clear();
            if (okundu && tip != TOkumaTipi.otAc)
            {
                using (DbConnection cnn = Sirket.Baglan())
                {
                    foreach (DataRow dr in KayitYazici.Sorgu(Sirket, cnn, null, $"SELECT * FROM {KdvTablo} WHERE KASA_SIRA = @p0 ORDER BY SIRA_NO", SIRA).Rows)
                    {
                        var kalem = new KasaKdv();
                        BelgeVeri.Doldur(kalem, dr);
                        kdvKalemler.Add(kalem);
                    }
                }
            }
            return okundu;
        }

        /// <summary>Records the object as a new cash record of the operation, or deletes the record read.</summary>
        public void Islem(TKasaIslem islem)
        {
            switch (islem)
            {
                case TKasaIslem.kiSil:
                    int sira = SIRA;
                    base.kayitSil();
                    using (DbConnection cnn = Sirket.Baglan())
                    {
                        KayitYazici.Calistir(Sirket, cnn, null, $"DELETE FROM {KdvTablo} WHERE KASA_SIRA = @p0", sira);
                    }
                    break;
                case TKasaIslem.kiTahsilat:
                    Kaydet("C", "G");
                    break;
                case TKasaIslem.kiTahsilatT:
                    Kaydet("F", "G");
                    break;
                case TKasaIslem.kiTediye:
                    Kaydet("M", "C");
                    break;
                case TKasaIslem.kiTediyeT:
                    Kaydet("T", "C");
                    break;
                case TKasaIslem.kiVirman:
                    Kaydet("B", "C");
                    break;
            }
        }

        /// <summary>
        /// Pays an own cheque or note (its portfolio number in KOD) out of the cash box; without an amount the
        /// document's amount is paid.
        /// </summary>
        public void CSKOdeme(TCekSenType tip)
        {
            string tablo = tip == TCekSenType.tcCekOdeme ? "TBLBCEK" : "TBLBSEN";
            object tutar;
            using (DbConnection cnn = Sirket.Baglan())
            {
                tutar = KayitYazici.Calistir(Sirket, cnn, null, $"SELECT SC_TUTAR FROM {tablo} WHERE SC_NO = @p0", KOD ?? "");
            }
            if (tutar == null)
            {
                throw new InvalidOperationException((tip == TCekSenType.tcCekOdeme ? "Çek" : "Senet") + " bulunamadı: " + KOD);
            }
            if (TUTAR == 0)
            {
                TUTAR = Convert.ToDouble(tutar);
            }
            Kaydet(tip == TCekSenType.tcCekOdeme ? "E" : "S", "C");
        }

        /// <summary>The cash box's balance over all its records (the box of the record read or set).</summary>
        public KasaBakiye KasaSonBakiye()
        {
            using (DbConnection cnn = Sirket.Baglan())
            using (DbCommand cmd = Sirket.Komut(cnn, "SELECT COALESCE(SUM(CASE WHEN IO = 'G' THEN TUTAR ELSE 0 END), 0), "
                + "COALESCE(SUM(CASE WHEN IO = 'C' THEN TUTAR ELSE 0 END), 0), MAX(TARIH) FROM TBLKASA WHERE KSMAS_KOD = @p0"))
            {
                Sirket.Parametre(cmd, "@p0", KSMAS_KOD ?? "");
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    rdr.Read();
                    var bakiye = new KasaBakiye
                    {
                        KSMAS_KOD = KSMAS_KOD,
                        GIRIS = Convert.ToDouble(rdr.GetValue(0)),
                        CIKIS = Convert.ToDouble(rdr.GetValue(1)),
                        SONTARIH = (DateTime?)Donustur(rdr.GetValue(2), typeof(DateTime?))
                    };
                    bakiye.BAKIYE = bakiye.GIRIS - bakiye.CIKIS;
                    return bakiye;
                }
            }
        }

        /// <summary>
        /// Saves the record and its VAT lines in one transaction under the next SIRA. A line's VAT is worked out
        /// from its base and rate when not given, and the record's amount from its lines when not given. A transfer
        /// also records the amount coming into the cash box named in KOD.
        /// </summary>
        private void Kaydet(string tip, string io)
        {
            if (string.IsNullOrEmpty(KSMAS_KOD))
            {
                throw new InvalidOperationException("Kasa kodu boş olamaz.");
            }
            if (tip == "B" && string.IsNullOrEmpty(KOD))
            {
                throw new InvalidOperationException("Virman için karşı kasa kodu (KOD) gerekli.");
            }
            foreach (KasaKdv kalem in kdvKalemler.Where(k => k.KDV_TUTARI == 0))
            {
                kalem.KDV_TUTARI = Math.Round(kalem.MATRAH * kalem.KDV_ORANI / 100, 2);
            }
            if (TUTAR == 0)
            {
                TUTAR = kdvKalemler.Sum(k => k.MATRAH + k.KDV_TUTARI);
            }
            TIP = tip;
            IO = io;
            TARIH = TARIH ?? DateTime.Today;
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            using (DbConnection cnn = Sirket.Baglan())
            using (DbTransaction trn = cnn.BeginTransaction())
            {
                SIRA = Convert.ToInt32(KayitYazici.Calistir(Sirket, cnn, trn, "SELECT COALESCE(MAX(SIRA), 0) + 1 FROM TBLKASA"));
                Dictionary<string, object> degerler = Alanlar().ToDictionary(p => p.Name, p => p.GetValue(this));
                KayitYazici.Ekle(Sirket, cnn, trn, "TBLKASA", degerler);
                foreach (KasaKdv kalem in kdvKalemler)
                {
                    var satir = typeof(KasaKdv).GetProperties().ToDictionary(p => p.Name, p => p.GetValue(kalem));
                    satir["KASA_SIRA"] = SIRA;
                    KayitYazici.Ekle(Sirket, cnn, trn, KdvTablo, satir);
                }
                if (tip == "B")
                {
                    degerler["SIRA"] = SIRA + 1;
                    degerler["KSMAS_KOD"] = KOD;
                    degerler["KOD"] = KSMAS_KOD;
                    degerler["IO"] = "G";
                    KayitYazici.Ekle(Sirket, cnn, trn, "TBLKASA", degerler);
                }
                trn.Commit();
            }
        }
    }

    /// <summary>A VAT line of a cash record.</summary>
    public class KasaKdv
    {
        public int SIRA_NO { get; set; }

        public double KDV_ORANI { get; set; }

        public double MATRAH { get; set; }

        public double KDV_TUTARI { get; set; }
    }

    /// <summary>A cash box's totals in and out and its balance.</summary>
    public class KasaBakiye
    {
        public string KSMAS_KOD { get; set; }

        public double GIRIS { get; set; }

        public double CIKIS { get; set; }

        public double BAKIYE { get; set; }

        public DateTime? SONTARIH { get; set; }
    }
}
