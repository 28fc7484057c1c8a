// Stand-in for the ERP kernel COM library NetOpenX50: Dekomas, the statement document (its lines are Dekont
// records in TBLDEKONT, one row per line, keyed by series and number). A document gets a new number in its series
// or is fetched by BelgeGetir; its lines are added in memory (or all cleared) and Tamamla writes them in place of
// the stored ones, so a document completed without lines is gone.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>The kind of account a statement line posts to.</summary>
    public enum TDekontTip
    {
        dtMuhasebe,
        dtCari,
        dtBanka,
        dtKasa
    }

    /// <summary>A statement document: series, number, date and its lines.</summary>
    public class Dekomas
    {
        private readonly Sirket sirket;
        private readonly List<Dekont> kalemler = new List<Dekont>();
        private string seriNo;
        private int dekontNo;

        internal Dekomas(Sirket sirket)
        {
            this.sirket = sirket;
            TransactSupport = true;
        }

        public bool TransactSupport { get; set; }

        /// <summary>Series of the document (given by YeniNumaraAl or BelgeGetir).</summary>
        public string Seri_No
        {
            get { return seriNo; }
        }

        /// <summary>Number of the document in its series (given by YeniNumaraAl or BelgeGetir).</summary>
        public int Dekont_No
        {
            get { return dekontNo; }
        }

        public DateTime Tarih { get; set; }

        public int KalemAdedi
        {
            get { return kalemler.Count; }
        }

        /// <summary>Starts a new document under the next free number of the series.</summary>
        public void YeniNumaraAl(string seri)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                DataTable dt = BelgeVeri.Oku(sirket, cnn, null, "SELECT MAX(DEKONT_NO) FROM TBLDEKONT WHERE SERI_NO = @seri", seri ?? string.Empty);
                object son = dt.Rows[0][0];
                seriNo = seri ?? string.Empty;
                dekontNo = son is DBNull ? 1 : Convert.ToInt32(son) + 1;
            }
            kalemler.Clear();
        }

        /// <summary>Fetches a saved document with its lines.</summary>
        public void BelgeGetir(string seri, int no)
        {
            using (DbConnection cnn = sirket.Baglan())
            {
                DataTable dt = BelgeVeri.Oku(sirket, cnn, null, "SELECT * FROM TBLDEKONT WHERE SERI_NO = @seri AND DEKONT_NO = @no ORDER BY SIRA", seri, no);
                if (dt.Rows.Count == 0)
                {
                    throw new InvalidOperationException($"Dekont bulunamadı: {seri};{no}");
                }
                seriNo = seri;
                dekontNo = no;
                Tarih = Convert.ToDateTime(dt.Rows[0]["TARIH"]);
                kalemler.Clear();
                foreach (DataRow r in dt.Rows)
                {
                    var kalem = new Dekont((TDekontTip)Convert.ToInt32(r["DEKONT_TIP"]));
                    BelgeVeri.Doldur(kalem, r);
                    kalemler.Add(kalem);
                }
            }
        }

        /// <summary>Adds a line of the kind given.</summary>
        public Dekont KalemEkle(TDekontTip tip)
        {
            var kalem = new Dekont(tip);
            kalemler.Add(kalem);
            return kalem;
        }

        /// <summary>The line at the index (from 0).</summary>
        public Dekont Kalem(int index)
        {
            return kalemler[index];
        }

        /// <summary>Clears every line of the document (stored ones go at Tamamla).</summary>
        public void TumKalemleriSil()
        {
            kalemler.Clear();
        }

        /// <summary>
        /// Writes the document's lines in place of its stored ones. Refused without a number, and when the debit
        /// and credit totals differ.
        /// </summary>
        public void Tamamla()
        {
            if (seriNo == null || dekontNo == 0)
            {
                throw new InvalidOperationException("Dekont numarası alınmadı.");
            }
            if (Math.Round(kalemler.Sum(k => k.BORC) - kalemler.Sum(k => k.ALACAK), 2) != 0)
            {
                throw new InvalidOperationException("Dekontun borç ve alacak toplamları eşit değil.");
            }
            if (Tarih == default(DateTime))
            {
                Tarih = DateTime.Today;
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                BelgeVeri.Yaz(sirket, cnn, tr, "DELETE FROM TBLDEKONT WHERE SERI_NO = @seri AND DEKONT_NO = @no", seriNo, dekontNo);
                for (int i = 0; i < kalemler.Count; i++)
                {
                    Dekont k = kalemler[i];
                    k.Belge(seriNo, dekontNo, i + 1);
                    BelgeVeri.Yaz(sirket, cnn, tr, "INSERT INTO TBLDEKONT (SERI_NO, DEKONT_NO, SIRA, TARIH, DEKONT_TIP, KOD, ACIKLAMA, BORC, ALACAK, KAYITYAPANKUL, KAYITTARIHI) "
                        + "VALUES (@seri, @no, @sira, @tarih, @tip, @kod, @aciklama, @borc, @alacak, @kul, @kayit)",
                        seriNo, dekontNo, k.SIRA, Tarih, k.DekontTip, k.KOD, k.ACIKLAMA, k.BORC, k.ALACAK, sirket.KullaniciAdi, DateTime.Now);
                }
                tr?.Commit();
            }
        }
    }

    /// <summary>A statement line: the kind and code of the account, text, debit or credit.</summary>
    public class Dekont
    {
        internal Dekont(TDekontTip tip)
        {
            DekontTip = tip;
        }

        /// <summary>Series of the document the line belongs to (given when the document is completed).</summary>
        public string Seri_No { get; private set; }

        /// <summary>Number of the document the line belongs to (given when the document is completed).</summary>
        public int Dekont_No { get; private set; }

        /// <summary>Kind of the account (set when the line is added).</summary>
        public TDekontTip DekontTip { get; private set; }

        /// <summary>Line number in the document (from 1), given when the document is completed.</summary>
        public int SIRA { get; internal set; }

        /// <summary>Code of the account the line posts to (of the kind DekontTip says).</summary>
        public string KOD { get; set; }

        public string ACIKLAMA { get; set; }

        public double BORC { get; set; }

        public double ALACAK { get; set; }

        internal void Belge(string seri, int no, int sira)
        {
            Seri_No = seri;
            Dekont_No = no;
            SIRA = sira;
        }
    }
}
