// Stand-in for the ERP kernel COM library NetOpenX50: HizliTahsilatAna, a quick (mixed) collection document of a
// cash box and an account (header TBLHZLTAHSILAT, lines TBLHZLTAHSILATKLM), built in memory and saved once.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace NetOpenX50
{
    /// <summary>
    /// A quick collection document, keyed by cash box, document number, account and date. Lines are added in
    /// memory and saved with the header by kayitYeni; Oku reads a saved document with its lines.
    /// </summary>
    public class HizliTahsilatAna
    {
        private const string UstTablo = "TBLHZLTAHSILAT";
        private const string KalemTablo = "TBLHZLTAHSILATKLM";

        private static readonly Dictionary<string, string> UstSutunlar = new Dictionary<string, string>
        {
            { "KasaKod", "KASA_KOD" }, { "BelgeNo", "BELGE_NO" }, { "CariKod", "CARI_KOD" }, { "IslemTarihi", "ISLEM_TARIHI" },
            { "Aciklama", "ACIKLAMA" }, { "KayitYapanKul", "KAYITYAPANKUL" }, { "KayitTarihi", "KAYITTARIHI" }
        };

        private static readonly Dictionary<string, string> KalemSutunlar = new Dictionary<string, string>
        {
            { "SiraNo", "SIRA_NO" }, { "TahsilatTipi", "TAHSILAT_TIPI" }, { "Tutar", "TUTAR" }, { "VadeTarihi", "VADE_TARIHI" },
            { "Aciklama", "ACIKLAMA" }
        };

        private readonly Sirket sirket;
        private readonly List<HizliTahsilat> tahsilatlar = new List<HizliTahsilat>();
        private bool okundu;

        internal HizliTahsilatAna(Sirket sirket)
        {
            this.sirket = sirket;
            TransactSupport = true;
        }

        public bool TransactSupport { get; set; }

        public string KasaKod { get; set; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime IslemTarihi { get; set; }

        public string Aciklama { get; set; }

        public string KayitYapanKul { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public int TahsilatKalemAdedi
        {
            get { return tahsilatlar.Count; }
        }

        public HizliTahsilat get_Tahsilat(int index)
        {
            return tahsilatlar[index];
        }

        public HizliTahsilat tahsilatYeni()
        {
            var tahsilat = new HizliTahsilat { SiraNo = tahsilatlar.Count + 1 };
            tahsilatlar.Add(tahsilat);
            return tahsilat;
        }

        /// <summary>Reads the document of the cash box set in KasaKod with its lines; throws when there is none.</summary>
        public void Oku(string belgeNo, string cariKod, DateTime islemTarihi)
        {
            KasaKod = KasaKod ?? "";
            BelgeNo = belgeNo ?? "";
            CariKod = cariKod ?? "";
            IslemTarihi = islemTarihi;
            tahsilatlar.Clear();
            DataTable ust = Sec(UstTablo, "");
            if (ust.Rows.Count == 0)
            {
                okundu = false;
                throw new InvalidOperationException($"Hızlı tahsilat bulunamadı: {KasaKod} {BelgeNo} {CariKod} {IslemTarihi:yyyy-MM-dd}");
            }
            Doldur(this, UstSutunlar, ust.Rows[0]);
            foreach (DataRow dr in Sec(KalemTablo, " ORDER BY SIRA_NO").Rows)
            {
                var tahsilat = new HizliTahsilat();
                Doldur(tahsilat, KalemSutunlar, dr);
                tahsilatlar.Add(tahsilat);
            }
            okundu = true;
        }

        /// <summary>Saves the header and its lines in one transaction; a document of the same key is refused.</summary>
        public void kayitYeni()
        {
            if (string.IsNullOrEmpty(KasaKod) || string.IsNullOrEmpty(CariKod))
            {
                throw new InvalidOperationException("Kasa kodu ve cari kodu boş olamaz.");
            }
            BelgeNo = BelgeNo ?? "";
            KayitYapanKul = sirket.KullaniciAdi;
            KayitTarihi = DateTime.Now;
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction trn = cnn.BeginTransaction())
            {
                if (Convert.ToInt32(KayitYazici.Calistir(sirket, cnn, trn, $"SELECT COUNT(*) FROM {UstTablo} WHERE {Anahtar}", AnahtarDegerleri)) > 0)
                {
                    throw new InvalidOperationException("Bu belge numarası ile hızlı tahsilat zaten var: " + BelgeNo);
                }
                KayitYazici.Ekle(sirket, cnn, trn, UstTablo, KayitYazici.Degerler(this, UstSutunlar));
                foreach (HizliTahsilat tahsilat in tahsilatlar)
                {
                    Dictionary<string, object> satir = KayitYazici.Degerler(tahsilat, KalemSutunlar);
                    for (int i = 0; i < 4; i++)
                    {
                        satir[UstSutunlar.Values.ElementAt(i)] = AnahtarDegerleri[i];
                    }
                    KayitYazici.Ekle(sirket, cnn, trn, KalemTablo, satir);
                }
                trn.Commit();
            }
            okundu = true;
        }

        /// <summary>Deletes the document read, with its lines.</summary>
        public void kayitSil()
        {
            if (!okundu)
            {
                throw new InvalidOperationException("Kayıt okunmadı.");
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction trn = cnn.BeginTransaction())
            {
                KayitYazici.Calistir(sirket, cnn, trn, $"DELETE FROM {KalemTablo} WHERE {Anahtar}", AnahtarDegerleri);
                KayitYazici.Calistir(sirket, cnn, trn, $"DELETE FROM {UstTablo} WHERE {Anahtar}", AnahtarDegerleri);
                trn.Commit();
            }
            okundu = false;
        }

        private static string Anahtar
        {
            get { return "KASA_KOD = @p0 AND BELGE_NO = @p1 AND CARI_KOD = @p2 AND ISLEM_TARIHI = @p3"; }
        }

        private object[] AnahtarDegerleri
        {
            get { return new object[] { KasaKod, BelgeNo, CariKod, IslemTarihi }; }
        }

        private DataTable Sec(string tablo, string sirala)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                return KayitYazici.Sorgu(sirket, cnn, null, $"SELECT * FROM {tablo} WHERE {Anahtar}{sirala}", AnahtarDegerleri);
            }
        }

        private static void Doldur(object nesne, Dictionary<string, string> sutunlar, DataRow dr)
        {
            foreach (var s in sutunlar)
            {
                PropertyInfo p = nesne.GetType().GetProperty(s.Key);
                p.SetValue(nesne, KayitNesnesi.Donustur(dr[s.Value], p.PropertyType));
            }
        }
    }

    /// <summary>A line of a quick collection: how much was collected and how (cash, card, cheque, note).</summary>
    public class HizliTahsilat
    {
        public int SiraNo { get; set; }

        public string TahsilatTipi { get; set; }

        public double Tutar { get; set; }

        public DateTime? VadeTarihi { get; set; }

        public string Aciklama { get; set; }
    }
}
