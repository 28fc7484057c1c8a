// Stand-in for the ERP kernel COM library NetOpenX50: Fatura, the document object of invoices, dispatches, orders
// and warehouse slips (header FatUst, lines FatKalem with serials KalemSeri, quick collections HizliTahsilat).
// A document is built in memory and written once, header and lines in one transaction of the stand-in database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace NetOpenX50
{
    /// <summary>Document types of the kernel; the value is the type code stored with the document.</summary>
    public enum TFaturaTip
    {
        ftSFat = 1,
        ftAFat = 2,
        ftSIrs = 3,
        ftAIrs = 4,
        ftSSip = 6,
        ftASip = 7,
        ftLokalDepo = 8,
        ftDepo = 9,
        ftAmbarG = 10,
        ftAmbarC = 11
    }

    /// <summary>A document: header, lines, quick collections; numbering, calculation, save, read, delete and conversions.</summary>
    public class Fatura
    {
        private readonly Sirket sirket;
        private readonly FatUst ust = new FatUst();
        private readonly List<FatKalem> kalemler = new List<FatKalem>();
        private readonly List<FatKalem> yedekKalemler = new List<FatKalem>();
        private readonly List<HizliTahsilat> tahsilatlar = new List<HizliTahsilat>();
        private bool okundu;

        internal Fatura(Sirket sirket, TFaturaTip tip)
        {
            this.sirket = sirket;
            FaturaTip = tip;
            ust.tip = tip;
            TransactSupport = true;
            EPostaGonderilsin = true;
        }

        public bool TransactSupport { get; set; }

        public bool EPostaGonderilsin { get; set; }

        public bool KasayaIslenmesin { get; set; }

        public TFaturaTip FaturaTip { get; }

        public int KalemAdedi
        {
            get { return kalemler.Count; }
        }

        #region Tablolar

        /// <summary>Stored type code of a document type.</summary>
        internal static string TipKodu(TFaturaTip tip)
        {
            return tip == TFaturaTip.ftAmbarG ? "8" : tip == TFaturaTip.ftAmbarC ? "9" : ((int)tip).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Type code on lines, serials, row texts and collections: warehouse receipts and issues leave it empty.</summary>
        internal static string KalemTipKodu(TFaturaTip tip)
        {
            return tip == TFaturaTip.ftAmbarG || tip == TFaturaTip.ftAmbarC ? "" : TipKodu(tip);
        }

        /// <summary>The spare mark that tells warehouse slips apart (header YEDEK, line C_YEDEK6).</summary>
        internal static string YedekIsareti(TFaturaTip tip)
        {
            return tip == TFaturaTip.ftAmbarG ? "D" : tip == TFaturaTip.ftDepo || tip == TFaturaTip.ftLokalDepo ? "X" : null;
        }

        internal static bool Siparis(TFaturaTip tip)
        {
            return tip == TFaturaTip.ftSSip || tip == TFaturaTip.ftASip;
        }

        internal static bool SatisTarafi(TFaturaTip tip)
        {
            return tip == TFaturaTip.ftSFat || tip == TFaturaTip.ftSIrs || tip == TFaturaTip.ftSSip;
        }

        internal static bool DepoFisi(TFaturaTip tip)
        {
            return tip >= TFaturaTip.ftLokalDepo;
        }

        private string UstTablo
        {
            get { return Siparis(FaturaTip) ? "TBLSIPAMAS" : "TBLFATUIRS"; }
        }

        private string KalemTablo
        {
            get { return Siparis(FaturaTip) ? "TBLSIPATRA" : "TBLSTHAR"; }
        }

        #endregion

        public FatUst Ust()
        {
            return ust;
        }

        public FatKalem get_Kalem(int index)
        {
            return kalemler[index];
        }

        /// <summary>The line as it was entered, before the last calculation.</summary>
        public FatKalem get_YedekKalem(int index)
        {
            return index < yedekKalemler.Count ? yedekKalemler[index] : kalemler[index];
        }

        public FatKalem kalemYeni(string stokKodu)
        {
            FatKalem kalem = StokKartindan(new FatKalem(sirket, this) { Sira = kalemler.Count + 1, STra_TAR = ust.Tarih }, stokKodu);
            kalemler.Add(kalem);
            return kalem;
        }

        /// <summary>Gives a line a stock card: its code, price, VAT rate and warehouse, and whether it is a mixed pack.</summary>
        internal FatKalem StokKartindan(FatKalem kalem, string stokKodu)
        {
            DataTable stok;
            bool koli;
            using (DbConnection cnn = sirket.Baglan())
            {
                stok = KayitYazici.Sorgu(sirket, cnn, null, "SELECT SATIS_FIAT1, ALIS_FIAT1, KDV_ORANI, DEPO_KODU FROM TBLSTSABIT WHERE STOK_KODU = @p0", stokKodu);
                koli = Convert.ToInt64(KayitYazici.Calistir(sirket, cnn, null, "SELECT COUNT(*) FROM TBLKOLIICERIK WHERE KOLI_KODU = @p0", stokKodu)) > 0;
            }
            if (stok.Rows.Count == 0)
            {
                throw new InvalidOperationException("Stok kartı bulunamadı: " + stokKodu);
            }
            DataRow kart = stok.Rows[0];
            kalem.StokKodu = stokKodu;
            kalem.STra_BF = Convert.ToDouble(KayitNesnesi.Donustur(kart[SatisTarafi(FaturaTip) ? "SATIS_FIAT1" : "ALIS_FIAT1"], typeof(double)));
            kalem.STra_KDV = Convert.ToDouble(KayitNesnesi.Donustur(kart["KDV_ORANI"], typeof(double)));
            kalem.DEPO_KODU = (int?)KayitNesnesi.Donustur(kart["DEPO_KODU"], typeof(int?));
            kalem.KoliStok = koli;
            return kalem;
        }

        public HizliTahsilat tahsilatYeni()
        {
            var t = new HizliTahsilat { SiraNo = tahsilatlar.Count + 1 };
            tahsilatlar.Add(t);
            return t;
        }

        #region Numaralama

        /// <summary>Next number of a series: the series, then the series' highest running number plus one, 15 characters.</summary>
        public string YeniNumara(string seri)
        {
            return SonrakiNumara(seri ?? "", 15 - (seri ?? "").Length);
        }

        /// <summary>Next e-invoice number: three-character series, the year, nine digits.</summary>
        public string YeniEfaturaNumara(string seri)
        {
            string onek = (seri ?? "").PadRight(3).Substring(0, 3) + DateTime.Now.Year.ToString(CultureInfo.InvariantCulture);
            return SonrakiNumara(onek, 9);
        }

        /// <summary>The number with its trailing digits incremented, keeping their width.</summary>
        public string NoArtiBir(string numara)
        {
            numara = numara ?? "";
            int i = numara.Length;
            while (i > 0 && char.IsDigit(numara[i - 1]))
            {
                i--;
            }
            string rakam = numara.Substring(i);
            long deger = rakam.Length == 0 ? 0 : long.Parse(rakam, CultureInfo.InvariantCulture);
            return numara.Substring(0, i) + (deger + 1).ToString(CultureInfo.InvariantCulture).PadLeft(Math.Max(rakam.Length, 1), '0');
        }

        private string SonrakiNumara(string onek, int hane)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                return KayitYazici.SonrakiNumara(sirket, cnn, onek, hane, $"SELECT FATIRS_NO FROM {UstTablo} WHERE Tip = @p0 AND FATIRS_NO LIKE @p1", TipKodu(FaturaTip), onek + "%");
            }
        }

        #endregion

        #region Hesaplama

        /// <summary>Line amounts (quantity × net price), gross total, VAT and grand total.</summary>
        public void HesaplamalariYap()
        {
            yedekKalemler.Clear();
            yedekKalemler.AddRange(kalemler.Select(k => k.Kopya()));
            foreach (FatKalem k in kalemler)
            {
                k.STra_NF = k.STra_BF * (1 - k.STra_SatIsk / 100.0);
                k.STra_TUTAR = Math.Round(k.STra_GCMIK * k.STra_NF, 2);
            }
            ust.BRUTTUTAR = Math.Round(kalemler.Sum(k => k.STra_TUTAR), 2);
            ust.KDV = Math.Round(kalemler.Sum(k => k.STra_TUTAR * k.STra_KDV / 100.0), 2);
            ust.GENELTOPLAM = Math.Round(ust.BRUTTUTAR + ust.KDV, 2);
        }

        #endregion

        #region Kayıt

        /// <summary>Calculates and saves the document (header, lines, serials, row texts, collections) at once.</summary>
        public void kayitYeni()
        {
            if (string.IsNullOrEmpty(ust.FATIRS_NO))
            {
                throw new InvalidOperationException("Belge numarası verilmedi.");
            }
            if (kalemler.Count == 0)
            {
                throw new InvalidOperationException("Belgede kalem yok.");
            }
            CariOlmali(ust.CariKod);
            HesaplamalariYap();
            ust.YEDEK = YedekIsareti(FaturaTip);
            ust.KAYITYAPANKUL = sirket.KullaniciAdi;
            ust.KAYITTARIHI = DateTime.Now;
            if (ust.Tarih == null)
            {
                ust.Tarih = DateTime.Today;
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tx = cnn.BeginTransaction())
            {
                if (KayitYazici.Sorgu(sirket, cnn, tx, $"SELECT 1 FROM {UstTablo} WHERE {Anahtar("Tip", "FATIRS_NO", "CariKod")}", AnahtarDegerleri()).Rows.Count > 0)
                {
                    throw new InvalidOperationException("Bu numarayla belge zaten var: " + ust.FATIRS_NO);
                }
                Dictionary<string, object> u = Alanlar(ust);
                u["Tip"] = TipKodu(FaturaTip);
                KayitYazici.Ekle(sirket, cnn, tx, UstTablo, u);
                KalemleriYaz(cnn, tx);
                foreach (HizliTahsilat t in tahsilatlar)
                {
                    Dictionary<string, object> d = Alanlar(t);
                    d["FTIRSIP"] = KalemTipKodu(FaturaTip);
                    d["FATIRS_NO"] = ust.FATIRS_NO;
                    d["CARI_KOD"] = ust.CariKod;
                    d["C_YEDEK6"] = YedekIsareti(FaturaTip);
                    KayitYazici.Ekle(sirket, cnn, tx, "TBLFATTAHSILAT", d);
                }
                tx.Commit();
            }
            okundu = true;
        }

        private void KalemleriYaz(DbConnection cnn, DbTransaction tx)
        {
            int sira = 0;
            foreach (FatKalem k in kalemler)
            {
                k.Sira = ++sira;
                k.STra_FATIRSNO = ust.FATIRS_NO;
                k.STra_FTIRSIP = KalemTipKodu(FaturaTip);
                k.STra_ACIK = ust.CariKod;
                k.C_YEDEK6 = YedekIsareti(FaturaTip);
                k.STra_TAR = k.STra_TAR ?? ust.Tarih;
                Dictionary<string, object> satir = Alanlar(k);
                if (!Siparis(FaturaTip))
                {
                    // A document line in TBLSTHAR is a stock movement too: ItemTransactions reads its movement columns.
                    satir["STOK_KODU"] = k.StokKodu;
                    satir["STHAR_TARIH"] = k.STra_TAR;
                    satir["STHAR_GCMIK"] = k.STra_GCMIK;
                    satir["STHAR_NF"] = k.STra_NF;
                    satir["FISNO"] = ust.FATIRS_NO;
                    satir["STHAR_FTIRSIP"] = k.STra_FTIRSIP;
                    satir["STHAR_CARIKOD"] = ust.CariKod;
                    satir["STHAR_GCKOD"] = SatisTarafi(FaturaTip) || FaturaTip == TFaturaTip.ftAmbarC ? "C" : "G";
                }
                KayitYazici.Ekle(sirket, cnn, tx, KalemTablo, satir);
                foreach (KalemSeri s in k.Seriler)
                {
                    Dictionary<string, object> d = Alanlar(s);
                    d["FTIRSIP"] = k.STra_FTIRSIP;
                    d["FATIRS_NO"] = ust.FATIRS_NO;
                    d["CARI_KOD"] = ust.CariKod;
                    d["SIRA"] = k.Sira;
                    d["C_YEDEK6"] = k.C_YEDEK6;
                    KayitYazici.Ekle(sirket, cnn, tx, "TBLSERITRA", d);
                }
                for (int i = 1; i <= 10; i++)
                {
                    if (!string.IsNullOrEmpty(k.get_SatirBaziAcik(i)))
                    {
                        KayitYazici.Ekle(sirket, cnn, tx, "TBLFATACIK", new Dictionary<string, object>
                        {
                            { "FTIRSIP", k.STra_FTIRSIP }, { "FATIRS_NO", ust.FATIRS_NO }, { "CARI_KOD", ust.CariKod },
                            { "SIRA", k.Sira }, { "NO", i }, { "ACIKLAMA", k.get_SatirBaziAcik(i) }, { "C_YEDEK6", k.C_YEDEK6 }
                        });
                    }
                }
            }
        }

        /// <summary>Reads a header by number and customer code (warehouse slips by number alone).</summary>
        public void OkuUst(string numara, string cariKod)
        {
            ust.FATIRS_NO = numara;
            ust.CariKod = DepoFisi(FaturaTip) && string.IsNullOrEmpty(cariKod) ? null : cariKod;
            using (DbConnection cnn = sirket.Baglan())
            {
                DataTable dt = KayitYazici.Sorgu(sirket, cnn, null, $"SELECT * FROM {UstTablo} WHERE {Anahtar("Tip", "FATIRS_NO", "CariKod")}", AnahtarDegerleri());
                if (dt.Rows.Count == 0)
                {
                    throw new InvalidOperationException("Belge bulunamadı: " + numara);
                }
                BelgeVeri.Doldur(ust, dt.Rows[0]);
                ust.tip = FaturaTip;
            }
            okundu = true;
        }

        /// <summary>Reads the lines of the header read, with their serials and row texts.</summary>
        public void OkuKalem()
        {
            OkunmusOlmali();
            kalemler.Clear();
            using (DbConnection cnn = sirket.Baglan())
            {
                object[] a = { KalemTipKodu(FaturaTip), ust.FATIRS_NO, ust.CariKod, YedekIsareti(FaturaTip) };
                foreach (DataRow dr in KayitYazici.Sorgu(sirket, cnn, null, $"SELECT * FROM {KalemTablo} WHERE {Anahtar("STra_FTIRSIP", "STra_FATIRSNO", "STra_ACIK", "C_YEDEK6")} ORDER BY Sira", a).Rows)
                {
                    var k = new FatKalem(sirket, this);
                    BelgeVeri.Doldur(k, dr);
                    foreach (DataRow s in KayitYazici.Sorgu(sirket, cnn, null, $"SELECT * FROM TBLSERITRA WHERE {Anahtar("FTIRSIP", "FATIRS_NO", "CARI_KOD", "C_YEDEK6")} AND SIRA = @p4 ORDER BY rowid", a.Concat(new object[] { k.Sira }).ToArray()).Rows)
                    {
                        var seri = new KalemSeri();
                        BelgeVeri.Doldur(seri, s);
                        k.Seriler.Add(seri);
                    }
                    foreach (DataRow s in KayitYazici.Sorgu(sirket, cnn, null, $"SELECT NO, ACIKLAMA FROM TBLFATACIK WHERE {Anahtar("FTIRSIP", "FATIRS_NO", "CARI_KOD", "C_YEDEK6")} AND SIRA = @p4", a.Concat(new object[] { k.Sira }).ToArray()).Rows)
                    {
                        k.set_SatirBaziAcik(Convert.ToInt32(s["NO"]), Convert.ToString(s["ACIKLAMA"]));
                    }
                    kalemler.Add(k);
                }
            }
        }

        /// <summary>Deletes the document read, with its lines, serials, row texts and collections.</summary>
        public void kayitSil()
        {
            OkunmusOlmali();
            AnahtarDegistir(null, null);
        }

        /// <summary>Gives the document read a new number and, when given, a new customer code.</summary>
        public void NumaraDegistir(string yeniNumara, string yeniCariKod, bool teslimKoduDegismesin)
        {
            OkunmusOlmali();
            if (!string.IsNullOrEmpty(yeniCariKod))
            {
                CariOlmali(yeniCariKod);
            }
            AnahtarDegistir(string.IsNullOrEmpty(yeniNumara) ? ust.FATIRS_NO : yeniNumara, string.IsNullOrEmpty(yeniCariKod) ? ust.CariKod : yeniCariKod);
        }

        /// <summary>Moves the document read to another customer code.</summary>
        public void KodDegistir(string yeniCariKod, string bagliCariKod, bool bagliCariDegissin, bool teslimKoduDegismesin, bool ekAlanDegissin)
        {
            OkunmusOlmali();
            if (string.IsNullOrEmpty(yeniCariKod))
            {
                throw new ArgumentException("Yeni cari kodu verilmedi.");
            }
            CariOlmali(yeniCariKod);
            AnahtarDegistir(ust.FATIRS_NO, yeniCariKod);
        }

        /// <summary>A document other than a warehouse slip belongs to an existing customer.</summary>
        private void CariOlmali(string cariKod)
        {
            if (!DepoFisi(FaturaTip) && Deger("SELECT CARI_KOD FROM TBLCASABIT WHERE CARI_KOD = @p0", cariKod) == null)
            {
                throw new InvalidOperationException("Cari bulunamadı: " + cariKod);
            }
        }

        /// <summary>Rewrites the document's key in every table (a null number deletes it).</summary>
        private void AnahtarDegistir(string numara, string cariKod)
        {
            object[] a = AnahtarDegerleri().Concat(new object[] { YedekIsareti(FaturaTip) }).ToArray();
            var tablolar = new[]
            {
                new[] { UstTablo, "Tip", "FATIRS_NO", "CariKod", null }, new[] { KalemTablo, "STra_FTIRSIP", "STra_FATIRSNO", "STra_ACIK", "C_YEDEK6" },
                new[] { "TBLSERITRA", "FTIRSIP", "FATIRS_NO", "CARI_KOD", "C_YEDEK6" }, new[] { "TBLFATACIK", "FTIRSIP", "FATIRS_NO", "CARI_KOD", "C_YEDEK6" },
                new[] { "TBLFATTAHSILAT", "FTIRSIP", "FATIRS_NO", "CARI_KOD", "C_YEDEK6" }
            };
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tx = cnn.BeginTransaction())
            {
                if (numara != null && (numara != ust.FATIRS_NO || cariKod != ust.CariKod)
                    && KayitYazici.Sorgu(sirket, cnn, tx, $"SELECT 1 FROM {UstTablo} WHERE {Anahtar("Tip", "FATIRS_NO", "CariKod")}", TipKodu(FaturaTip), numara, cariKod).Rows.Count > 0)
                {
                    throw new InvalidOperationException("Bu numarayla belge zaten var: " + numara);
                }
                foreach (string[] t in tablolar)
                {
                    a[0] = t[0] == UstTablo ? TipKodu(FaturaTip) : KalemTipKodu(FaturaTip);
                    string sql = numara == null
                        ? $"DELETE FROM {t[0]} WHERE {Anahtar(t[1], t[2], t[3], t[4])}"
                        : $"UPDATE {t[0]} SET {t[2]} = @p4, {t[3]} = @p5{(t[0] == "TBLSTHAR" ? ", FISNO = @p4, STHAR_CARIKOD = @p5" : "")} WHERE {Anahtar(t[1], t[2], t[3], t[4])}";
                    KayitYazici.Calistir(sirket, cnn, tx, sql, numara == null ? a : a.Concat(new object[] { numara, cariKod }).ToArray());
                }
                if (!string.IsNullOrEmpty(ust.KAYNAK_BELGE_NO))
                {
                    // The documents this one was converted from follow its new number, or are open again once it is deleted.
                    foreach (string kaynak in new[] { "TBLFATUIRS", "TBLSIPAMAS" })
                    {
                        KayitYazici.Calistir(sirket, cnn, tx, $"UPDATE {kaynak} SET HEDEF_BELGE_NO = @p0 WHERE HEDEF_BELGE_NO = @p1 AND CariKod = @p2", numara, ust.FATIRS_NO, ust.CariKod);
                    }
                }
                tx.Commit();
            }
            ust.FATIRS_NO = numara;
            ust.CariKod = cariKod;
            okundu = numara != null;
        }

        #endregion

        #region Dönüşümler

        /// <summary>Turns the dispatch read into the invoice given (its header already set) and marks the dispatch.</summary>
        public void Irsaliye2Fatura(Fatura hedef)
        {
            if (FaturaTip != TFaturaTip.ftSIrs && FaturaTip != TFaturaTip.ftAIrs)
            {
                throw new InvalidOperationException("Kaynak belge irsaliye değil.");
            }
            Donustur(hedef, TFaturaTip.ftSFat, TFaturaTip.ftAFat);
        }

        /// <summary>Turns the order read into the dispatch or invoice given and marks the order.</summary>
        public void Siparis2IrsFat(Fatura hedef)
        {
            if (!Siparis(FaturaTip))
            {
                throw new InvalidOperationException("Kaynak belge sipariş değil.");
            }
            if (FaturaTip == TFaturaTip.ftSSip)
            {
                Donustur(hedef, TFaturaTip.ftSFat, TFaturaTip.ftSIrs);
            }
            else
            {
                Donustur(hedef, TFaturaTip.ftAFat, TFaturaTip.ftAIrs);
            }
        }

        private void Donustur(Fatura hedef, params TFaturaTip[] izinli)
        {
            OkunmusOlmali();
            if (!izinli.Contains(hedef.FaturaTip))
            {
                throw new InvalidOperationException("Bu belge " + hedef.FaturaTip + " tipine çevrilemez.");
            }
            if (!string.IsNullOrEmpty(ust.HEDEF_BELGE_NO))
            {
                throw new InvalidOperationException("Belge daha önce çevrildi: " + ust.HEDEF_BELGE_NO);
            }
            FatUst h = hedef.Ust();
            h.CariKod = string.IsNullOrEmpty(h.CariKod) ? ust.CariKod : h.CariKod;
            h.Tarih = h.Tarih ?? DateTime.Today;
            h.TIPI = h.TIPI ?? ust.TIPI;
            h.Aciklama = h.Aciklama ?? ust.Aciklama;
            h.KAYNAK_BELGE_NO = ust.FATIRS_NO;
            foreach (FatKalem k in kalemler)
            {
                hedef.KalemEkle(k);
            }
            hedef.kayitYeni();
            HedefIsaretle(h.FATIRS_NO);
        }

        /// <summary>Copies a line of another document into this one.</summary>
        internal void KalemEkle(FatKalem kaynak)
        {
            FatKalem y = kaynak.Kopya();
            y.Belge = this;
            y.STra_TAR = ust.Tarih;
            kalemler.Add(y);
        }

        /// <summary>Marks the document read as converted into the given document number.</summary>
        internal void HedefIsaretle(string hedefNo)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                KayitYazici.Calistir(sirket, cnn, null, $"UPDATE {UstTablo} SET HEDEF_BELGE_NO = @p3 WHERE {Anahtar("Tip", "FATIRS_NO", "CariKod")}", AnahtarDegerleri().Concat(new object[] { hedefNo }).ToArray());
            }
            ust.HEDEF_BELGE_NO = hedefNo;
        }

        #endregion

        #region Çıktılar

        /// <summary>The document read as an HTML page (the design code names the page).</summary>
        public string GetFaturaHTML(string dizaynKodu)
        {
            OkunmusOlmali();
            var sb = new StringBuilder();
            sb.Append("<html><head><meta charset=\"utf-8\"><title>").Append(Html(dizaynKodu)).Append(" ").Append(Html(ust.FATIRS_NO)).Append("</title></head><body>");
            sb.Append("<h1>").Append(Html(BelgeAdi())).Append(" ").Append(Html(ust.FATIRS_NO)).Append("</h1>");
            sb.Append("<p>Cari: ").Append(Html(ust.CariKod)).Append("<br>Tarih: ").Append(ust.Tarih?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)).Append("</p>");
            sb.Append("<table><tr><th>Stok</th><th>Miktar</th><th>Fiyat</th><th>KDV %</th><th>Tutar</th></tr>");
            foreach (FatKalem k in kalemler)
            {
                sb.Append("<tr><td>").Append(Html(k.StokKodu)).Append("</td><td>").Append(Sayi(k.STra_GCMIK)).Append("</td><td>").Append(Sayi(k.STra_NF))
                    .Append("</td><td>").Append(Sayi(k.STra_KDV)).Append("</td><td>").Append(Sayi(k.STra_TUTAR)).Append("</td></tr>");
            }
            sb.Append("</table><p>Ara toplam: ").Append(Sayi(ust.BRUTTUTAR)).Append("<br>KDV: ").Append(Sayi(ust.KDV)).Append("<br>Genel toplam: ").Append(Sayi(ust.GENELTOPLAM)).Append("</p></body></html>");
            return sb.ToString();
        }

        /// <summary>Prints the document read with a design: the printed text, Base64 encoded, through the ref argument.</summary>
        public void FaturaBasimYap(int dizaynNo, bool streamDestegi, ref string cikti)
        {
            OkunmusOlmali();
            if (kalemler.Count == 0)
            {
                OkuKalem();
            }
            // In this stub, the design number and streamDestegi do not shape the output:
            // BasimMetni writes one fixed plain-text layout for any design, and the number only
            // appears in its heading. The kernel instead lays the print out by the design stored
            // under that number.
            cikti = Convert.ToBase64String(Encoding.UTF8.GetBytes(BasimMetni(dizaynNo)));
        }

        /// <summary>The printed form of the document read with a design number (plain text).</summary>
        internal string BasimMetni(int dizaynNo)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{BelgeAdi()} {ust.FATIRS_NO}  (dizayn {dizaynNo})");
            sb.AppendLine($"Cari: {ust.CariKod}  Tarih: {ust.Tarih?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)}");
            foreach (FatKalem k in kalemler)
            {
                sb.AppendLine($"{k.StokKodu,-20} {Sayi(k.STra_GCMIK),10} {Sayi(k.STra_NF),12} {Sayi(k.STra_TUTAR),14}");
            }
            sb.AppendLine($"Genel toplam: {Sayi(ust.GENELTOPLAM)}");
            return sb.ToString();
        }

        /// <summary>Queues the document read, rendered with a design, as an e-mail to its customer.</summary>
        public void DizaynEpostaGonder(int dizaynNo)
        {
            OkunmusOlmali();
            using (DbConnection cnn = sirket.Baglan())
            {
                KayitYazici.Ekle(sirket, cnn, null, "TBLEPOSTAKUYRUK", new Dictionary<string, object>
                {
                    { "FTIRSIP", KalemTipKodu(FaturaTip) }, { "FATIRS_NO", ust.FATIRS_NO }, { "CARI_KOD", ust.CariKod }, { "DIZAYN_NO", dizaynNo },
                    { "ICERIK", GetFaturaHTML(dizaynNo.ToString(CultureInfo.InvariantCulture)) }, { "KAYITTARIHI", DateTime.Now }
                });
            }
        }

        /// <summary>Open amount of a contract: its amount less the grand totals of the purchase orders under it.</summary>
        public double BaglantiAcikTutar(int baglantiNo)
        {
            object tutar = Deger("SELECT TUTAR FROM TBLBAGLANTI WHERE BAGLANTI_NO = @p0", baglantiNo);
            if (tutar == null)
            {
                throw new InvalidOperationException("Bağlantı bulunamadı: " + baglantiNo);
            }
            object kullanilan = Deger("SELECT SUM(GENELTOPLAM) FROM TBLSIPAMAS WHERE Tip = @p0 AND BAGLANTI_NO = @p1", TipKodu(TFaturaTip.ftASip), baglantiNo);
            return Convert.ToDouble(tutar) - (kullanilan == null ? 0 : Convert.ToDouble(kullanilan));
        }

        private string BelgeAdi()
        {
            switch (FaturaTip)
            {
                case TFaturaTip.ftSFat: return "Satış Faturası";
                case TFaturaTip.ftAFat: return "Alış Faturası";
                case TFaturaTip.ftSIrs: return "Satış İrsaliyesi";
                case TFaturaTip.ftAIrs: return "Alış İrsaliyesi";
                case TFaturaTip.ftSSip: return "Satış Siparişi";
                case TFaturaTip.ftASip: return "Alış Siparişi";
                default: return "Depo Fişi";
            }
        }

        private static string Html(string s)
        {
            return System.Net.WebUtility.HtmlEncode(s ?? "");
        }

        internal static string Sayi(double d)
        {
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Veritabanı

        private void OkunmusOlmali()
        {
            if (!okundu)
            {
                throw new InvalidOperationException("Belge okunmadı.");
            }
        }

        private object[] AnahtarDegerleri()
        {
            return new object[] { TipKodu(FaturaTip), ust.FATIRS_NO, ust.CariKod };
        }

        /// <summary>
        /// Key condition on type (@p0), number (@p1), customer code (@p2, null for warehouse slips without one) and, when
        /// its column is named, the spare mark (@p3) that tells a warehouse receipt's lines from an issue's.
        /// </summary>
        private string Anahtar(string tip, string no, string cari, string isaret = null)
        {
            return $"{tip} = @p0 AND {no} = @p1 AND ({cari} = @p2 OR ({cari} IS NULL AND @p2 IS NULL))"
                + (isaret == null ? "" : $" AND ({isaret} = @p3 OR ({isaret} IS NULL AND @p3 IS NULL))");
        }

        internal static Dictionary<string, object> Alanlar(object nesne)
        {
            return nesne.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .ToDictionary(p => p.Name, p => p.GetValue(nesne), StringComparer.OrdinalIgnoreCase);
        }


        /// <summary>First value of a query (null when there is none).</summary>
        internal object Deger(string sql, params object[] degerler)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                DataTable dt = KayitYazici.Sorgu(sirket, cnn, null, sql, degerler);
                return dt.Rows.Count == 0 || dt.Rows[0][0] is DBNull ? null : dt.Rows[0][0];
            }
        }




        #endregion
    }

    /// <summary>Header of a document.</summary>
    public class FatUst
    {
        internal TFaturaTip tip;

        /// <summary>The document's type (fixed when the kernel makes the document).</summary>
        public TFaturaTip Tip
        {
            get { return tip; }
        }

        public int? TIPI { get; set; }

        public string FATIRS_NO { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        public string Aciklama { get; set; }

        public string YEDEK { get; set; }

        /// <summary>True when the customer is registered for e-invoices.</summary>
        public bool EfaturaCarisiMi { get; set; }

        public double BRUTTUTAR { get; set; }

        public double KDV { get; set; }

        public double GENELTOPLAM { get; set; }

        public int? BAGLANTI_NO { get; set; }

        /// <summary>Number of the document this one was converted from.</summary>
        public string KAYNAK_BELGE_NO { get; set; }

        /// <summary>Number of the document this one was converted into.</summary>
        public string HEDEF_BELGE_NO { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }
    }

    /// <summary>The interface through which a line's serials are read.</summary>
    public interface IFatKalem
    {
        KalemSeri SeriOku(int index);
    }

    /// <summary>Serial-detail interface of a line (the kernel hands it out with the line's extras).</summary>
    public interface IKalemDetay
    {
    }

    /// <summary>A document line.</summary>
    public class FatKalem : IFatKalem, IKalemDetay
    {
        private readonly Sirket sirket;
        private readonly string[] satirBaziAcik = new string[11];

        internal FatKalem(Sirket sirket, Fatura belge)
        {
            this.sirket = sirket;
            Belge = belge;
        }

        internal Fatura Belge { get; set; }

        internal List<KalemSeri> Seriler { get; } = new List<KalemSeri>();

        public string STra_FTIRSIP { get; set; }

        public string STra_FATIRSNO { get; set; }

        public string STra_ACIK { get; set; }

        public int Sira { get; set; }

        public string StokKodu { get; set; }

        public double STra_GCMIK { get; set; }

        public double STra_BF { get; set; }

        public double STra_SatIsk { get; set; }

        public double STra_NF { get; set; }

        public double STra_KDV { get; set; }

        public double STra_TUTAR { get; set; }

        public int? DEPO_KODU { get; set; }

        public DateTime? STra_TAR { get; set; }

        public string C_YEDEK6 { get; set; }

        public string ASORTI_KODU { get; set; }

        public string AOZ_DEGER_KODU { get; set; }

        public string KOLI_KODU { get; set; }

        public int SeriSayisi
        {
            get { return Seriler.Count; }
        }

        /// <summary>True when the line's stock is a mixed pack (it has contents).</summary>
        public bool KoliStok { get; internal set; }

        public KalemSeri SeriOku(int index)
        {
            return Seriler[index];
        }

        public void SeriEkle(string seri1, string seri2, string aciklama1, string aciklama2, double miktar)
        {
            Seriler.Add(new KalemSeri { Seri1 = seri1, Seri2 = seri2, Aciklama1 = aciklama1, Aciklama2 = aciklama2, Miktar = miktar });
        }

        /// <summary>Row text at position 1..10.</summary>
        public void set_SatirBaziAcik(int index, string aciklama)
        {
            if (index < 1 || index > 10)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Satır açıklaması 1-10 arası olmalı.");
            }
            satirBaziAcik[index] = aciklama;
        }

        public string get_SatirBaziAcik(int index)
        {
            return index < 1 || index > 10 ? null : satirBaziAcik[index];
        }

        /// <summary>Books a set of an assortment on the line: its quantity is added at the set's price.</summary>
        public void AsortiKalemIsle(string asortiKod, string aozDegerKod, double setMiktar, double fiyat)
        {
            ASORTI_KODU = asortiKod;
            AOZ_DEGER_KODU = aozDegerKod;
            STra_GCMIK += setMiktar;
            STra_BF = fiyat;
        }

        /// <summary>Sells a mixed pack: the line becomes its first content item and the others follow as lines, each for the pack quantity times its content quantity.</summary>
        public void KarmaKoliIsle()
        {
            string koli = StokKodu;
            double miktar = STra_GCMIK;
            int? depo = DEPO_KODU;
            double kdv = STra_KDV;
            bool ilk = true;
            using (DbConnection cnn = sirket.Baglan())
            {
                foreach (DataRow dr in KayitYazici.Sorgu(sirket, cnn, null, "SELECT STOK_KODU, MIKTAR FROM TBLKOLIICERIK WHERE KOLI_KODU = @p0 ORDER BY rowid", koli).Rows)
                {
                    string stokKodu = Convert.ToString(dr["STOK_KODU"]);
                    FatKalem icerik = ilk ? Belge.StokKartindan(this, stokKodu) : Belge.kalemYeni(stokKodu);
                    ilk = false;
                    icerik.STra_GCMIK = miktar * Convert.ToDouble(dr["MIKTAR"]);
                    icerik.DEPO_KODU = depo;
                    icerik.STra_KDV = kdv;
                    icerik.KOLI_KODU = koli;
                }
            }
        }

        internal FatKalem Kopya()
        {
            var k = (FatKalem)MemberwiseClone();
            return k;
        }
    }

    /// <summary>A serial of a line.</summary>
    public class KalemSeri
    {
        public string Seri1 { get; set; }

        public string Seri2 { get; set; }

        public string Aciklama1 { get; set; }

        public string Aciklama2 { get; set; }

        public double Miktar { get; set; }
    }
}
