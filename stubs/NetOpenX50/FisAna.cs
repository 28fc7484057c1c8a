// Stand-in for the ERP kernel COM library NetOpenX50: FisAna, the general-ledger voucher (TBLMUHFIS, one row per
// line), its lines (FisAnaDetay) and each line's extra record (FisAnaDetayEk, TBLMUHFISEK). A voucher is built in
// memory, saved at once by kayitYeni, read by Oku and deleted by kayitSil.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace NetOpenX50
{
    /// <summary>A general-ledger voucher: month, number, date and its lines.</summary>
    public class FisAna
    {
        private readonly Sirket sirket;
        private readonly List<FisAnaDetay> detaylar = new List<FisAnaDetay>();
        private bool okundu;

        internal FisAna(Sirket sirket)
        {
            this.sirket = sirket;
            TransactSupport = true;
        }

        public bool TransactSupport { get; set; }

        /// <summary>Month of the voucher; 0 takes the month of its date.</summary>
        public int AyKodu { get; set; }

        public string Fisno { get; set; }

        public DateTime Tarih { get; set; }

        /// <summary>Adds a new line to the voucher.</summary>
        public FisAnaDetay detayYeni()
        {
            var detay = new FisAnaDetay();
            detaylar.Add(detay);
            return detay;
        }

        public int detaySayisi()
        {
            return detaylar.Count;
        }

        /// <summary>The line at the index (from 0).</summary>
        public FisAnaDetay detayOku(int index)
        {
            return detaylar[index];
        }

        /// <summary>Reads a saved voucher with its lines and their extra records.</summary>
        public void Oku(int ay, string fisNo)
        {
            detaylar.Clear();
            using (DbConnection cnn = sirket.Baglan())
            {
                DataTable satirlar = BelgeVeri.Oku(sirket, cnn, null, "SELECT * FROM TBLMUHFIS WHERE AY_KODU = @ay AND FISNO = @no ORDER BY SIRA", ay, fisNo);
                if (satirlar.Rows.Count == 0)
                {
                    throw new InvalidOperationException($"Fiş bulunamadı: {ay};{fisNo}");
                }
                DataTable ekler = BelgeVeri.Oku(sirket, cnn, null, "SELECT * FROM TBLMUHFISEK WHERE MUHAY_KODU = @ay AND MUHFISNO = @no", ay, fisNo);
                foreach (DataRow r in satirlar.Rows)
                {
                    FisAnaDetay detay = detayYeni();
                    BelgeVeri.Doldur(detay, r);
                    DataRow ek = ekler.Rows.Cast<DataRow>().FirstOrDefault(e => Convert.ToInt32(e["MUHSIRA"]) == detay.SIRA);
                    if (ek != null)
                    {
                        BelgeVeri.Doldur(detay.detayEkYeni(), ek);
                    }
                }
                AyKodu = ay;
                Fisno = fisNo;
                Tarih = Convert.ToDateTime(satirlar.Rows[0]["TARIH"]);
            }
            okundu = true;
        }

        /// <summary>
        /// Saves the voucher with all its lines. Refused when the voucher has no number or lines, when its debit
        /// and credit totals differ, or when that month already has a voucher of that number.
        /// </summary>
        public void kayitYeni()
        {
            if (string.IsNullOrWhiteSpace(Fisno))
            {
                throw new InvalidOperationException("Fiş numarası verilmedi.");
            }
            if (detaylar.Count == 0)
            {
                throw new InvalidOperationException("Fişin satırı yok.");
            }
            if (Math.Round(detaylar.Sum(d => d.BORC) - detaylar.Sum(d => d.ALACAK), 2) != 0)
            {
                throw new InvalidOperationException("Fişin borç ve alacak toplamları eşit değil.");
            }
            if (Tarih == default(DateTime))
            {
                Tarih = DateTime.Today;
            }
            if (AyKodu == 0)
            {
                AyKodu = Tarih.Month;
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                if (BelgeVeri.Oku(sirket, cnn, tr, "SELECT SIRA FROM TBLMUHFIS WHERE AY_KODU = @ay AND FISNO = @no", AyKodu, Fisno).Rows.Count > 0)
                {
                    throw new InvalidOperationException($"Bu ayda bu numaralı fiş zaten var: {AyKodu};{Fisno}");
                }
                for (int i = 0; i < detaylar.Count; i++)
                {
                    FisAnaDetay d = detaylar[i];
                    d.SIRA = i + 1;
                    BelgeVeri.Yaz(sirket, cnn, tr, "INSERT INTO TBLMUHFIS (AY_KODU, FISNO, SIRA, TARIH, HESAP_KODU, ACIKLAMA, BORC, ALACAK, KAYITYAPANKUL, KAYITTARIHI) "
                        + "VALUES (@ay, @no, @sira, @tarih, @hesap, @aciklama, @borc, @alacak, @kul, @kayit)",
                        AyKodu, Fisno, d.SIRA, Tarih, d.HESAP_KODU, d.ACIKLAMA, d.BORC, d.ALACAK, sirket.KullaniciAdi, DateTime.Now);
                    FisAnaDetayEk ek = d.detayEkOku();
                    if (ek != null)
                    {
                        BelgeVeri.Yaz(sirket, cnn, tr, "INSERT INTO TBLMUHFISEK (MUHAY_KODU, MUHFISNO, MUHSIRA, BELGE_NO, BELGE_TARIHI, EK_ACIKLAMA) "
                            + "VALUES (@ay, @no, @sira, @belge, @tarih, @aciklama)",
                            AyKodu, Fisno, d.SIRA, ek.BELGE_NO, ek.BELGE_TARIHI, ek.EK_ACIKLAMA);
                    }
                }
                tr?.Commit();
            }
            okundu = true;
        }

        /// <summary>Deletes the voucher read by Oku (or just saved) with its lines and extra records.</summary>
        public void kayitSil()
        {
            if (!okundu)
            {
                throw new InvalidOperationException("Fiş okunmadı.");
            }
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tr = TransactSupport ? cnn.BeginTransaction() : null)
            {
                BelgeVeri.Yaz(sirket, cnn, tr, "DELETE FROM TBLMUHFISEK WHERE MUHAY_KODU = @ay AND MUHFISNO = @no", AyKodu, Fisno);
                BelgeVeri.Yaz(sirket, cnn, tr, "DELETE FROM TBLMUHFIS WHERE AY_KODU = @ay AND FISNO = @no", AyKodu, Fisno);
                tr?.Commit();
            }
            detaylar.Clear();
            okundu = false;
        }
    }

    /// <summary>A line of a general-ledger voucher: account, text, debit or credit.</summary>
    public class FisAnaDetay
    {
        private FisAnaDetayEk ek;

        internal FisAnaDetay()
        {
        }

        /// <summary>Line number in the voucher (from 1), given when the voucher is saved.</summary>
        public int SIRA { get; internal set; }

        public string HESAP_KODU { get; set; }

        public string ACIKLAMA { get; set; }

        public double BORC { get; set; }

        public double ALACAK { get; set; }

        /// <summary>Gives the line its extra record.</summary>
        public FisAnaDetayEk detayEkYeni()
        {
            ek = new FisAnaDetayEk();
            return ek;
        }

        /// <summary>The line's extra record (null when it has none).</summary>
        public FisAnaDetayEk detayEkOku()
        {
            return ek;
        }
    }

    /// <summary>The extra record of a voucher line: the document it rests on and a longer text.</summary>
    public class FisAnaDetayEk
    {
        internal FisAnaDetayEk()
        {
        }

        public string BELGE_NO { get; set; }

        public DateTime? BELGE_TARIHI { get; set; }

        public string EK_ACIKLAMA { get; set; }
    }

    /// <summary>The SQL work of the kernel's document objects (vouchers and statements).</summary>
    internal static class BelgeVeri
    {
        public static DataTable Oku(Sirket sirket, DbConnection cnn, DbTransaction tr, string sql, params object[] degerler)
        {
            using (DbCommand cmd = Komut(sirket, cnn, tr, sql, degerler))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                var dt = new DataTable();
                dt.Load(rdr);
                return dt;
            }
        }

        public static void Yaz(Sirket sirket, DbConnection cnn, DbTransaction tr, string sql, params object[] degerler)
        {
            using (DbCommand cmd = Komut(sirket, cnn, tr, sql, degerler))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A command whose @names get the values in the order they first appear in the text.</summary>
        private static DbCommand Komut(Sirket sirket, DbConnection cnn, DbTransaction tr, string sql, object[] degerler)
        {
            DbCommand cmd = sirket.Komut(cnn, sql);
            cmd.Transaction = tr;
            List<string> adlar = Regex.Matches(sql, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct().ToList();
            for (int i = 0; i < adlar.Count; i++)
            {
                sirket.Parametre(cmd, adlar[i], degerler[i]);
            }
            return cmd;
        }

        /// <summary>Fills an object's same-named properties from a row.</summary>
        internal static void Doldur(object nesne, DataRow r)
        {
            foreach (System.Reflection.PropertyInfo p in nesne.GetType().GetProperties())
            {
                if (p.CanWrite && r.Table.Columns.Contains(p.Name))
                {
                    p.SetValue(nesne, KayitNesnesi.Donustur(r[p.Name], p.PropertyType));
                }
            }
        }
    }
}
