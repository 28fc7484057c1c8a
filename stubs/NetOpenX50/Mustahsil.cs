// Stand-in for the ERP kernel COM library NetOpenX50: Mustahsil, the producer receipt (a purchase from a farmer
// with withholding tax), built in memory for one account and saved once with Sakla (TBLMUSTAHSILUST,
// TBLMUSTAHSILKALEM).
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>The header of a producer receipt; Sakla fills the totals.</summary>
    public class MustahsilUst
    {
        public string FATIRS_NO { get; set; }

        public string Cari_Kodu { get; set; }

        public DateTime? Tarih { get; set; }

        public string Aciklama { get; set; }

        /// <summary>Withholding tax rate (percent) of the lines that give none.</summary>
        public double StopajOrani { get; set; }

        public double BrutTutar { get; set; }

        public double StopajTutari { get; set; }

        public double NetTutar { get; set; }

        public string KayitYapanKul { get; set; }

        public DateTime? KayitTarihi { get; set; }
    }

    /// <summary>A line of a producer receipt; Sakla fills its amounts.</summary>
    public class MustahsilKalem
    {
        public string Stra_Kod { get; set; }

        public double Stra_Miktar { get; set; }

        public double Stra_Fiyat { get; set; }

        public int Stra_Depo { get; set; }

        public double Stra_StopajOrani { get; set; }

        public double Stra_Tutar { get; set; }

        public double Stra_Stopaj { get; set; }

        public string Stra_Aciklama { get; set; }
    }

    /// <summary>A producer receipt for one account.</summary>
    public class Mustahsil
    {
        private const string UstTablo = "TBLMUSTAHSILUST";
        private const string KalemTablo = "TBLMUSTAHSILKALEM";

        private readonly Sirket sirket;
        private readonly List<MustahsilKalem> kalemler = new List<MustahsilKalem>();

        internal Mustahsil(Sirket sirket, string cariKodu)
        {
            this.sirket = sirket;
            TransactSupport = true;
            Ust = new MustahsilUst { Cari_Kodu = cariKodu, Tarih = DateTime.Today };
        }

        public bool TransactSupport { get; set; }

        public MustahsilUst Ust { get; }

        public int KalemAdedi
        {
            get { return kalemler.Count; }
        }

        public MustahsilKalem get_Kalem(int index)
        {
            return kalemler[index];
        }

        public MustahsilKalem KalemEkle(string stokKodu)
        {
            var k = new MustahsilKalem { Stra_Kod = stokKodu };
            kalemler.Add(k);
            return k;
        }

        /// <summary>The last producer receipt number given to the receipt's account ("" when there is none).</summary>
        public string SonNumaraOku()
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                return Convert.ToString(KayitYazici.Calistir(sirket, cnn, null, "SELECT MAX(FATIRS_NO) FROM " + UstTablo + " WHERE Cari_Kodu = @p0", Ust.Cari_Kodu));
            }
        }

        /// <summary>
        /// Computes line amounts, withholding and totals, numbers the receipt when it has no number and writes header
        /// and lines in one transaction. Throws when the receipt is not valid.
        /// </summary>
        public void Sakla()
        {
            if (string.IsNullOrEmpty(Ust.Cari_Kodu))
            {
                throw new InvalidOperationException("Cari kodu boş.");
            }
            if (kalemler.Count == 0 || kalemler.Any(k => string.IsNullOrEmpty(k.Stra_Kod)))
            {
                throw new InvalidOperationException("Makbuzda stok kodu olmayan kalem ya da hiç kalem var olamaz.");
            }
            foreach (MustahsilKalem k in kalemler)
            {
                if (k.Stra_StopajOrani == 0)
                {
                    k.Stra_StopajOrani = Ust.StopajOrani;
                }
                k.Stra_Tutar = Math.Round(k.Stra_Miktar * k.Stra_Fiyat, 2);
                k.Stra_Stopaj = Math.Round(k.Stra_Tutar * k.Stra_StopajOrani / 100, 2);
            }
            Ust.BrutTutar = kalemler.Sum(k => k.Stra_Tutar);
            Ust.StopajTutari = kalemler.Sum(k => k.Stra_Stopaj);
            Ust.NetTutar = Ust.BrutTutar - Ust.StopajTutari;
            Ust.KayitYapanKul = sirket.KullaniciAdi;
            Ust.KayitTarihi = DateTime.Now;

            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                if (string.IsNullOrEmpty(Ust.FATIRS_NO))
                {
                    Ust.FATIRS_NO = UretimBelgeNumarasi.Sonraki(sirket, cnn, UstTablo, "FATIRS_NO", "");
                }
                KayitYazici.Ekle(sirket, cnn, tr, UstTablo, new Dictionary<string, object>
                {
                    { "FATIRS_NO", Ust.FATIRS_NO }, { "Cari_Kodu", Ust.Cari_Kodu }, { "Tarih", Ust.Tarih }, { "Aciklama", Ust.Aciklama },
                    { "StopajOrani", Ust.StopajOrani }, { "BrutTutar", Ust.BrutTutar }, { "StopajTutari", Ust.StopajTutari },
                    { "NetTutar", Ust.NetTutar }, { "KayitYapanKul", Ust.KayitYapanKul }, { "KayitTarihi", Ust.KayitTarihi }
                });
                for (int i = 0; i < kalemler.Count; i++)
                {
                    MustahsilKalem k = kalemler[i];
                    KayitYazici.Ekle(sirket, cnn, tr, KalemTablo, new Dictionary<string, object>
                    {
                        { "FATIRS_NO", Ust.FATIRS_NO }, { "SIRA", i + 1 }, { "Stra_Kod", k.Stra_Kod }, { "Stra_Miktar", k.Stra_Miktar },
                        { "Stra_Fiyat", k.Stra_Fiyat }, { "Stra_Depo", k.Stra_Depo }, { "Stra_StopajOrani", k.Stra_StopajOrani },
                        { "Stra_Tutar", k.Stra_Tutar }, { "Stra_Stopaj", k.Stra_Stopaj }, { "Stra_Aciklama", k.Stra_Aciklama }
                    });
                }
                tr?.Commit();
            }
        }
    }
}
