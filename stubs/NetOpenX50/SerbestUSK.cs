// Stand-in for the ERP kernel COM library NetOpenX50: SerbestUSK, the free finished-goods receipt (end of
// production record). It is filled from a production order (TBLISEMRI), its consumption lines are produced from
// the product's recipe (TBLSTOKURM), and header, lines and serials are kept in memory until Kaydet writes them
// (TBLSERBESTUSK, TBLSERBESTUSKKALEM, TBLSERBESTUSKSERI) in one transaction.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>Kind of a finished-goods receipt.</summary>
    public enum TBelgeTipi
    {
        btUretim,
        btFason,
        btDemontaj
    }

    /// <summary>A serial of a receipt (product serials) or of one of its lines.</summary>
    public class SerbestUSKSeri
    {
        internal SerbestUSKSeri(string seri1, string seri2, string aciklama1, string aciklama2, double miktar)
        {
            Seri1 = seri1;
            Seri2 = seri2;
            Aciklama1 = aciklama1;
            Aciklama2 = aciklama2;
            Miktar = miktar;
        }

        public string Seri1 { get; set; }

        public string Seri2 { get; set; }

        public string Aciklama1 { get; set; }

        public string Aciklama2 { get; set; }

        public double Miktar { get; set; }
    }

    /// <summary>A consumption line of a finished-goods receipt.</summary>
    public class SerbestUSKKalem
    {
        private readonly SerbestUSK fis;
        internal readonly List<SerbestUSKSeri> Seriler = new List<SerbestUSKSeri>();

        internal SerbestUSKKalem(SerbestUSK fis, int incKeyNo)
        {
            this.fis = fis;
            IncKeyNo = incKeyNo;
        }

        /// <summary>The line's record key (0 until the receipt is saved).</summary>
        public int IncKeyNo { get; internal set; }

        /// <summary>The line's current position in the receipt.</summary>
        public int Index
        {
            get { return fis.Kalemler.IndexOf(this); }
        }

        public string StokKodu { get; set; }

        public double Miktar { get; set; }

        public int DepoKodu { get; set; }

        public string Aciklama { get; set; }
    }

    /// <summary>A finished-goods receipt with its consumption lines and serials.</summary>
    public class SerbestUSK
    {
        private const string Baslik = "TBLSERBESTUSK";
        private const string KalemTablo = "TBLSERBESTUSKKALEM";
        private const string SeriTablo = "TBLSERBESTUSKSERI";

        private static readonly string[] BaslikAlanlari =
        {
            "UretSon_FisNo", "UretSon_Tarih", "UretSon_SipNo", "UretSon_Mamul", "UretSon_Miktar", "UretSon_Depo", "Proje_Kodu",
            "Aciklama", "BelgeTipi", "AltRecKullan", "AltRecNo", "BAKIYE_DEPO", "DepoOnceligi", "C_Yedek1", "C_Yedek2",
            "B_Yedek1", "B_Yedek2", "D_Yedek1", "D_Yedek2", "F_Yedek1", "F_Yedek2", "I_Yedek1", "I_Yedek2",
            "KayitYapanKul", "KayitTarihi", "DuzeltmeYapanKul", "DuzeltmeTarihi"
        };

        private readonly Sirket sirket;
        internal readonly List<SerbestUSKKalem> Kalemler = new List<SerbestUSKKalem>();
        private readonly List<SerbestUSKSeri> seriler = new List<SerbestUSKSeri>();
        private readonly List<int> silinenKalemler = new List<int>();
        private string yukluFisNo;

        internal SerbestUSK(Sirket sirket)
        {
            this.sirket = sirket;
            TransactSupport = true;
            UretSon_Tarih = DateTime.Today;
        }

        public bool TransactSupport { get; set; }

        public TBelgeTipi BelgeTipi { get; set; }

        public string UretSon_FisNo { get; set; }

        public DateTime? UretSon_Tarih { get; set; }

        /// <summary>The production order the receipt closes.</summary>
        public string UretSon_SipNo { get; set; }

        /// <summary>The product made.</summary>
        public string UretSon_Mamul { get; set; }

        public double UretSon_Miktar { get; set; }

        public int UretSon_Depo { get; set; }

        public string Proje_Kodu { get; set; }

        public string Aciklama { get; set; }

        /// <summary>Produce the lines from the alternative recipe AltRecNo instead of the main one.</summary>
        public bool AltRecKullan { get; set; }

        public int AltRecNo { get; set; }

        public int BAKIYE_DEPO { get; set; }

        public int DepoOnceligi { get; set; }

        public string C_Yedek1 { get; set; }

        public string C_Yedek2 { get; set; }

        public byte B_Yedek1 { get; set; }

        public byte B_Yedek2 { get; set; }

        public DateTime? D_Yedek1 { get; set; }

        public DateTime? D_Yedek2 { get; set; }

        public double F_Yedek1 { get; set; }

        public double F_Yedek2 { get; set; }

        public int I_Yedek1 { get; set; }

        public int I_Yedek2 { get; set; }

        public string KayitYapanKul { get { return kayitYapanKul; } }

        public DateTime? KayitTarihi { get { return kayitTarihi; } }

        public string DuzeltmeYapanKul { get { return duzeltmeYapanKul; } }

        public DateTime? DuzeltmeTarihi { get { return duzeltmeTarihi; } }

        public int IncKeyNo { get { return incKeyNo; } }

        private string kayitYapanKul;
        private DateTime? kayitTarihi;
        private string duzeltmeYapanKul;
        private DateTime? duzeltmeTarihi;
        private int incKeyNo;

        public int HataKodu { get; private set; }

        public string HataMesaji { get; private set; }

        #region Production order and production

        /// <summary>Fills the header from a production order: product, quantity, warehouse, project, recipe.</summary>
        public void IsEmrindenGetir(string isEmriNo)
        {
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, "SELECT * FROM TBLISEMRI WHERE ISEMRINO = @no"))
            {
                sirket.Parametre(cmd, "@no", isEmriNo);
                DataTable dt = Oku(cmd);
                if (dt.Rows.Count == 0)
                {
                    throw new InvalidOperationException("İş emri bulunamadı: " + isEmriNo);
                }
                DataRow r = dt.Rows[0];
                UretSon_SipNo = isEmriNo;
                UretSon_Mamul = Convert.ToString(r["STOK_KODU"]);
                UretSon_Miktar = Convert.ToDouble(r["MIKTAR"], CultureInfo.InvariantCulture);
                UretSon_Depo = r["DEPO_KODU"] is DBNull ? 0 : Convert.ToInt32(r["DEPO_KODU"]);
                Proje_Kodu = r["PROJE_KODU"] as string;
                Aciklama = r["ACIKLAMA"] as string;
                AltRecKullan = !(r["ALTREC_NO"] is DBNull);
                AltRecNo = AltRecKullan ? Convert.ToInt32(r["ALTREC_NO"]) : 0;
                UretSon_Tarih = DateTime.Today;
            }
        }

        /// <summary>
        /// Produces the consumption lines from the product's recipe (the alternative one when AltRecKullan) for the
        /// quantity made; false with HataKodu/HataMesaji when there is no product, quantity or recipe.
        /// </summary>
        public bool FisUret()
        {
            Hata(0, null);
            if (string.IsNullOrEmpty(UretSon_Mamul))
            {
                return Hata(1, "Mamul kodu boş.");
            }
            if (UretSon_Miktar <= 0)
            {
                return Hata(2, "Üretim miktarı sıfırdan büyük olmalı.");
            }
            DataTable recete;
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, "SELECT HAM_KODU, MIKTAR, DEPO_KODU FROM TBLSTOKURM WHERE MAMUL_KODU = @m AND ALTREC_NO = @a ORDER BY SIRA"))
            {
                sirket.Parametre(cmd, "@m", UretSon_Mamul);
                sirket.Parametre(cmd, "@a", AltRecKullan ? AltRecNo : 0);
                recete = Oku(cmd);
            }
            if (recete.Rows.Count == 0)
            {
                return Hata(3, "Reçete bulunamadı: " + UretSon_Mamul);
            }
            silinenKalemler.AddRange(Kalemler.Where(k => k.IncKeyNo > 0).Select(k => k.IncKeyNo));
            Kalemler.Clear();
            foreach (DataRow r in recete.Rows)
            {
                SerbestUSKKalem k = YeniKalem(Convert.ToString(r["HAM_KODU"]));
                k.Miktar = Convert.ToDouble(r["MIKTAR"], CultureInfo.InvariantCulture) * UretSon_Miktar;
                if (!(r["DEPO_KODU"] is DBNull))
                {
                    k.DepoKodu = Convert.ToInt32(r["DEPO_KODU"]);
                }
            }
            return true;
        }

        /// <summary>The number a new receipt of the series gets: the series followed by its next sequence number.</summary>
        public string SonFisNumarasi(string seri)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                return UretimBelgeNumarasi.Sonraki(sirket, cnn, Baslik, "UretSon_FisNo", seri);
            }
        }

        #endregion

        #region Serials and lines

        public int SeriSayisi
        {
            get { return seriler.Count; }
        }

        public SerbestUSKSeri SeriOku(int index)
        {
            return seriler[index];
        }

        public void SeriEkle(string seri1, string seri2, string aciklama1, string aciklama2, double miktar)
        {
            seriler.Add(new SerbestUSKSeri(seri1, seri2, aciklama1, aciklama2, miktar));
        }

        public int KalemCount()
        {
            return Kalemler.Count;
        }

        public SerbestUSKKalem KalemGetir(int index)
        {
            return Kalemler[index];
        }

        public SerbestUSKKalem YeniKalem(string stokKodu)
        {
            var k = new SerbestUSKKalem(this, 0) { StokKodu = stokKodu, DepoKodu = UretSon_Depo };
            Kalemler.Add(k);
            return k;
        }

        public void kalemSil(int index)
        {
            if (Kalemler[index].IncKeyNo > 0)
            {
                silinenKalemler.Add(Kalemler[index].IncKeyNo);
            }
            Kalemler.RemoveAt(index);
        }

        public int KalemSeriCount(int kalem)
        {
            return Kalemler[kalem].Seriler.Count;
        }

        public SerbestUSKSeri KalemSeriGetir(int kalem, int seri)
        {
            return Kalemler[kalem].Seriler[seri];
        }

        public void KalemSeriSil(int kalem, int seri)
        {
            Kalemler[kalem].Seriler.RemoveAt(seri);
        }

        public void KalemSeriEkle(int kalem, string seri1, string seri2, string aciklama1, string aciklama2, double miktar)
        {
            Kalemler[kalem].Seriler.Add(new SerbestUSKSeri(seri1, seri2, aciklama1, aciklama2, miktar));
        }

        #endregion

        #region Load, save and delete

        /// <summary>Loads a saved receipt with its lines and serials; throws when there is none of that number.</summary>
        public void FisYukle(string fisNo)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                DbCommand cmd = sirket.Komut(cnn, "SELECT * FROM " + Baslik + " WHERE UretSon_FisNo = @no");
                sirket.Parametre(cmd, "@no", fisNo);
                DataTable dt = Oku(cmd);
                if (dt.Rows.Count == 0)
                {
                    throw new InvalidOperationException("Üretim sonu kaydı bulunamadı: " + fisNo);
                }
                DataRow r = dt.Rows[0];
                foreach (string alan in BaslikAlanlari.Where(a => GetType().GetProperty(a).CanWrite))
                {
                    GetType().GetProperty(alan).SetValue(this, KayitNesnesi.Donustur(r[alan], GetType().GetProperty(alan).PropertyType));
                }
                kayitYapanKul = r["KayitYapanKul"] as string;
                kayitTarihi = (DateTime?)KayitNesnesi.Donustur(r["KayitTarihi"], typeof(DateTime?));
                duzeltmeYapanKul = r["DuzeltmeYapanKul"] as string;
                duzeltmeTarihi = (DateTime?)KayitNesnesi.Donustur(r["DuzeltmeTarihi"], typeof(DateTime?));
                incKeyNo = Convert.ToInt32(r["INCKEYNO"]);

                Kalemler.Clear();
                seriler.Clear();
                silinenKalemler.Clear();
                cmd = sirket.Komut(cnn, "SELECT * FROM " + KalemTablo + " WHERE UretSon_FisNo = @no ORDER BY SIRA");
                sirket.Parametre(cmd, "@no", fisNo);
                foreach (DataRow k in Oku(cmd).Rows)
                {
                    Kalemler.Add(new SerbestUSKKalem(this, Convert.ToInt32(k["INCKEYNO"]))
                    {
                        StokKodu = k["StokKodu"] as string,
                        Miktar = Convert.ToDouble(k["Miktar"], CultureInfo.InvariantCulture),
                        DepoKodu = Convert.ToInt32(k["DepoKodu"]),
                        Aciklama = k["Aciklama"] as string
                    });
                }
                cmd = sirket.Komut(cnn, "SELECT * FROM " + SeriTablo + " WHERE UretSon_FisNo = @no ORDER BY SIRA");
                sirket.Parametre(cmd, "@no", fisNo);
                foreach (DataRow s in Oku(cmd).Rows)
                {
                    var seri = new SerbestUSKSeri(s["Seri1"] as string, s["Seri2"] as string, s["Aciklama1"] as string, s["Aciklama2"] as string,
                        Convert.ToDouble(s["Miktar"], CultureInfo.InvariantCulture));
                    int kalem = Convert.ToInt32(s["KALEM_INCKEYNO"]);
                    (kalem == 0 ? seriler : Kalemler.First(x => x.IncKeyNo == kalem).Seriler).Add(seri);
                }
                yukluFisNo = fisNo;
            }
        }

        /// <summary>
        /// Writes the receipt: a new one gets its number (from the empty series when none was given), one without a
        /// date the day's date, a loaded one is updated, its removed lines deleted and its serials rewritten. False
        /// with HataKodu/HataMesaji when it is not valid.
        /// </summary>
        public bool Kaydet()
        {
            Hata(0, null);
            if (string.IsNullOrEmpty(UretSon_Mamul))
            {
                return Hata(1, "Mamul kodu boş.");
            }
            if (UretSon_Miktar <= 0)
            {
                return Hata(2, "Üretim miktarı sıfırdan büyük olmalı.");
            }
            if (Kalemler.Any(k => string.IsNullOrEmpty(k.StokKodu)))
            {
                return Hata(4, "Kalem stok kodu boş.");
            }
            UretSon_Tarih = UretSon_Tarih ?? DateTime.Today;
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                bool yeni = yukluFisNo == null;
                if (yeni)
                {
                    if (string.IsNullOrEmpty(UretSon_FisNo))
                    {
                        UretSon_FisNo = UretimBelgeNumarasi.Sonraki(sirket, cnn, Baslik, "UretSon_FisNo", "");
                    }
                    if (Convert.ToInt64(KayitYazici.Calistir(sirket, cnn, tr, "SELECT COUNT(*) FROM " + Baslik + " WHERE UretSon_FisNo = @p0", UretSon_FisNo)) > 0)
                    {
                        return Hata(5, "Bu numarada üretim sonu kaydı var: " + UretSon_FisNo);
                    }
                    kayitYapanKul = sirket.KullaniciAdi;
                    kayitTarihi = DateTime.Now;
                }
                else
                {
                    duzeltmeYapanKul = sirket.KullaniciAdi;
                    duzeltmeTarihi = DateTime.Now;
                }
                object[] degerler = BaslikAlanlari.Select(a => GetType().GetProperty(a).GetValue(this)).ToArray();
                if (yeni)
                {
                    KayitYazici.Calistir(sirket, cnn, tr, "INSERT INTO " + Baslik + " (" + string.Join(", ", BaslikAlanlari) + ") VALUES ("
                        + string.Join(", ", BaslikAlanlari.Select((a, i) => "@p" + i)) + ")", degerler);
                    incKeyNo = Convert.ToInt32(KayitYazici.Calistir(sirket, cnn, tr, "SELECT last_insert_rowid()"));
                }
                else
                {
                    KayitYazici.Calistir(sirket, cnn, tr, "UPDATE " + Baslik + " SET " + string.Join(", ", BaslikAlanlari.Select((a, i) => a + " = @p" + i))
                        + " WHERE INCKEYNO = @p" + BaslikAlanlari.Length, degerler.Concat(new object[] { incKeyNo }).ToArray());
                    KayitYazici.Calistir(sirket, cnn, tr, "UPDATE " + KalemTablo + " SET UretSon_FisNo = @p0 WHERE UretSon_FisNo = @p1", UretSon_FisNo, yukluFisNo);
                    KayitYazici.Calistir(sirket, cnn, tr, "DELETE FROM " + SeriTablo + " WHERE UretSon_FisNo = @p0", yukluFisNo);
                }
                foreach (int silinen in silinenKalemler)
                {
                    KayitYazici.Calistir(sirket, cnn, tr, "DELETE FROM " + KalemTablo + " WHERE INCKEYNO = @p0", silinen);
                }
                for (int i = 0; i < Kalemler.Count; i++)
                {
                    SerbestUSKKalem k = Kalemler[i];
                    if (k.IncKeyNo > 0)
                    {
                        KayitYazici.Calistir(sirket, cnn, tr, "UPDATE " + KalemTablo + " SET SIRA = @p0, StokKodu = @p1, Miktar = @p2, DepoKodu = @p3, Aciklama = @p4 WHERE INCKEYNO = @p5",
                            i, k.StokKodu, k.Miktar, k.DepoKodu, k.Aciklama, k.IncKeyNo);
                    }
                    else
                    {
                        KayitYazici.Calistir(sirket, cnn, tr, "INSERT INTO " + KalemTablo + " (UretSon_FisNo, SIRA, StokKodu, Miktar, DepoKodu, Aciklama) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                            UretSon_FisNo, i, k.StokKodu, k.Miktar, k.DepoKodu, k.Aciklama);
                        k.IncKeyNo = Convert.ToInt32(KayitYazici.Calistir(sirket, cnn, tr, "SELECT last_insert_rowid()"));
                    }
                }
                int sira = 0;
                foreach (var kalemSeri in seriler.Select(s => new { Kalem = 0, Seri = s })
                    .Concat(Kalemler.SelectMany(k => k.Seriler.Select(s => new { Kalem = k.IncKeyNo, Seri = s }))))
                {
                    SerbestUSKSeri s = kalemSeri.Seri;
                    KayitYazici.Calistir(sirket, cnn, tr, "INSERT INTO " + SeriTablo + " (UretSon_FisNo, KALEM_INCKEYNO, SIRA, Seri1, Seri2, Aciklama1, Aciklama2, Miktar) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                        UretSon_FisNo, kalemSeri.Kalem, sira++, s.Seri1, s.Seri2, s.Aciklama1, s.Aciklama2, s.Miktar);
                }
                tr?.Commit();
            }
            silinenKalemler.Clear();
            yukluFisNo = UretSon_FisNo;
            return true;
        }

        /// <summary>Deletes the loaded receipt with its lines and serials.</summary>
        public void kayitSil()
        {
            if (yukluFisNo == null)
            {
                throw new InvalidOperationException("Üretim sonu kaydı okunmadı.");
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                KayitYazici.Calistir(sirket, cnn, tr, "DELETE FROM " + SeriTablo + " WHERE UretSon_FisNo = @p0", yukluFisNo);
                KayitYazici.Calistir(sirket, cnn, tr, "DELETE FROM " + KalemTablo + " WHERE UretSon_FisNo = @p0", yukluFisNo);
                KayitYazici.Calistir(sirket, cnn, tr, "DELETE FROM " + Baslik + " WHERE UretSon_FisNo = @p0", yukluFisNo);
                tr?.Commit();
            }
            yukluFisNo = null;
        }

        #endregion

        private bool Hata(int kod, string mesaj)
        {
            HataKodu = kod;
            HataMesaji = mesaj;
            return kod == 0;
        }

        private static DataTable Oku(DbCommand cmd)
        {
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                var dt = new DataTable();
                dt.Load(rdr);
                return dt;
            }
        }
    }

    /// <summary>Numbers of the production documents: a series followed by a zero-padded sequence, 15 characters in all.</summary>
    internal static class UretimBelgeNumarasi
    {
        public const int Uzunluk = 15;

        /// <summary>The next number of the series among the numbers of a table's column.</summary>
        public static string Sonraki(Sirket sirket, DbConnection cnn, string tablo, string alan, string seri)
        {
            seri = seri ?? "";
            return KayitYazici.SonrakiNumara(sirket, cnn, seri, Uzunluk - seri.Length, "SELECT " + alan + " FROM " + tablo + " WHERE " + alan + " LIKE @p0", seri + "%");
        }
    }
}
