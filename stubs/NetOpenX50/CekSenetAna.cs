// Stand-in for the ERP kernel COM library NetOpenX50: CekSenetAna, a cheque/note portfolio document (bordro) of one
// type, whose documents (CekSenet) live in the type's table (TBLMCEK, TBLMSEN, TBLBCEK, TBLBSEN); built in memory
// and saved once, numbered on saving.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>How a portfolio document's documents are saved: as a new document, or added to a saved one.</summary>
    public enum TEvrakKaydetmeTip
    {
        ekYeni,
        ekEkle
    }

    /// <summary>
    /// A portfolio document: its documents are added in memory and saved together under its number (SC_ALB_NO).
    /// As a record object it reads the documents of a number and deletes the whole document.
    /// </summary>
    public class CekSenetAna : KayitNesnesi
    {
        internal static readonly string[] Tablolar = { "TBLMCEK", "TBLMSEN", "TBLBCEK", "TBLBSEN" };

        private readonly List<CekSenet> evraklar = new List<CekSenet>();

        internal CekSenetAna(Sirket sirket, int tip) : base(sirket, Tablolar[tip], Tablolar[tip], "SC_ALB_NO")
        {
        }

        /// <summary>The document's number; given, or taken on saving when OtoNumaraGetir is set.</summary>
        public string BordroNo { get; set; }

        /// <summary>Numbers the document and its documents that have no number when saving.</summary>
        public bool OtoNumaraGetir { get; set; }

        public CekSenet EvrakYeni()
        {
            var evrak = new CekSenet();
            evraklar.Add(evrak);
            return evrak;
        }

        /// <summary>
        /// Saves the documents added, in one transaction, under the document's number: a new document must not
        /// exist yet, documents added to a saved one need it to exist. Each document gets the number (SC_ALB_NO).
        /// </summary>
        public void EvraklariKaydet(TEvrakKaydetmeTip tip)
        {
            if (evraklar.Count == 0)
            {
                throw new InvalidOperationException("Kaydedilecek evrak yok.");
            }
            using (DbConnection cnn = Sirket.Baglan())
            using (DbTransaction trn = cnn.BeginTransaction())
            {
                if (string.IsNullOrEmpty(BordroNo))
                {
                    if (!OtoNumaraGetir || tip != TEvrakKaydetmeTip.ekYeni)
                    {
                        throw new InvalidOperationException("Bordro numarası boş olamaz.");
                    }
                    BordroNo = SonrakiNumara(cnn, trn, "SC_ALB_NO");
                }
                bool var = Convert.ToInt32(KayitYazici.Calistir(Sirket, cnn, trn, $"SELECT COUNT(*) FROM {Tablo} WHERE SC_ALB_NO = @p0", BordroNo)) > 0;
                if (var && tip == TEvrakKaydetmeTip.ekYeni)
                {
                    throw new InvalidOperationException("Bu bordro numarası zaten var: " + BordroNo);
                }
                if (!var && tip == TEvrakKaydetmeTip.ekEkle)
                {
                    throw new InvalidOperationException("Bordro bulunamadı: " + BordroNo);
                }
                foreach (CekSenet evrak in evraklar)
                {
                    if (string.IsNullOrEmpty(evrak.SC_NO))
                    {
                        if (!OtoNumaraGetir)
                        {
                            throw new InvalidOperationException("Evrak numarası boş olamaz.");
                        }
                        evrak.SC_NO = SonrakiNumara(cnn, trn, "SC_NO");
                    }
                    evrak.SC_ALB_NO = BordroNo;
                    evrak.SC_GIRTAR = evrak.SC_GIRTAR ?? DateTime.Today;
                    evrak.KAYITYAPANKUL = Sirket.KullaniciAdi;
                    evrak.KAYITTARIHI = DateTime.Now;
                    KayitYazici.Ekle(Sirket, cnn, trn, Tablo, typeof(CekSenet).GetProperties().ToDictionary(p => p.Name, p => p.GetValue(evrak)));
                }
                trn.Commit();
            }
        }

        /// <summary>The next 15-digit number of a column of the type's table.</summary>
        private string SonrakiNumara(DbConnection cnn, DbTransaction trn, string sutun)
        {
            object son = KayitYazici.Calistir(Sirket, cnn, trn, $"SELECT MAX(CAST({sutun} AS INTEGER)) FROM {Tablo}");
            return (Convert.ToInt64(son ?? 0) + 1).ToString("D15", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A cheque or note of a portfolio document.</summary>
    public class CekSenet
    {
        public string SC_NO { get; set; }

        public string SC_ALB_NO { get; set; }

        public string SC_SERINO { get; set; }

        public string SC_VERENK { get; set; }

        public string SC_BANKA { get; set; }

        public DateTime? SC_GIRTAR { get; set; }

        public DateTime? SC_VADE { get; set; }

        public double SC_TUTAR { get; set; }

        public string SC_ACIKLAMA { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }
    }
}
