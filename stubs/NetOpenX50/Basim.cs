// Stand-in for the ERP kernel COM library NetOpenX50: Basim, the print object. It prints a saved invoice, voucher,
// cheque/note document, cash record or statement with a design number. There is no printer or report designer here:
// the printed document is plain text naming the record, its lines and totals. With PDFPath "Base64" on entry the
// document comes back Base64 encoded in PDFPath; any other PDFPath names the file it is written to.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;

namespace NetOpenX50
{
    /// <summary>How a cash record is printed: as a receipt (collection or payment) or as a cash voucher.</summary>
    public enum TKasaBasimTipi
    {
        kbMakbuz,
        kbFis
    }

    /// <summary>Prints the kernel's documents by design number.</summary>
    public class Basim
    {
        private const string Base64Etiketi = "Base64";

        private readonly Sirket sirket;

        internal Basim(Sirket sirket)
        {
            this.sirket = sirket;
        }

        /// <summary>Where the printed document goes: "Base64" (the document comes back here) or a file path.</summary>
        public string PDFPath { get; set; }

        /// <summary>Prints a saved invoice, dispatch, order or warehouse slip.</summary>
        public void FaturaBasimDizaynNo(TFaturaTip tip, string belgeNo, string cariKod, int dizaynNo)
        {
            var fatura = new Fatura(sirket, tip);
            fatura.OkuUst(belgeNo, cariKod);
            fatura.OkuKalem();
            Yaz(fatura.BasimMetni(dizaynNo));
        }

        /// <summary>Prints a saved general-ledger voucher of a month.</summary>
        public void YevmiyeFisBasimDizaynNo(string fisNo, int ay, int dizaynNo)
        {
            var fis = new FisAna(sirket);
            fis.Oku(ay, fisNo);
            var sb = new StringBuilder();
            sb.AppendLine($"Yevmiye Fişi {ay};{fisNo}  (dizayn {dizaynNo})");
            sb.AppendLine($"Tarih: {Tarih(fis.Tarih)}");
            double borc = 0, alacak = 0;
            for (int i = 0; i < fis.detaySayisi(); i++)
            {
                FisAnaDetay d = fis.detayOku(i);
                sb.AppendLine($"{d.HESAP_KODU,-20} {d.ACIKLAMA,-30} {Fatura.Sayi(d.BORC),14} {Fatura.Sayi(d.ALACAK),14}");
                borc += d.BORC;
                alacak += d.ALACAK;
            }
            sb.AppendLine($"Toplam borç: {Fatura.Sayi(borc)}  Toplam alacak: {Fatura.Sayi(alacak)}");
            Yaz(sb.ToString());
        }

        /// <summary>
        /// Prints a saved cheque/note portfolio document. The type crosses the COM boundary as its ordinal: cheques,
        /// notes, own cheques, own notes.
        /// </summary>
        public void CekSenetBasimDizaynNo(Enum tip, string bordroNo, int dizaynNo)
        {
            int t = Convert.ToInt32(tip);
            DataTable evraklar;
            using (DbConnection cnn = sirket.Baglan())
            using (DbCommand cmd = sirket.Komut(cnn, $"SELECT * FROM {CekSenetAna.Tablolar[t]} WHERE SC_ALB_NO = @p0 ORDER BY SC_NO"))
            {
                sirket.Parametre(cmd, "@p0", bordroNo);
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    evraklar = new DataTable();
                    evraklar.Load(rdr);
                }
            }
            if (evraklar.Rows.Count == 0)
            {
                throw new InvalidOperationException("Bordro bulunamadı: " + bordroNo);
            }
            string[] adlar = { "Müşteri Çeki Bordrosu", "Müşteri Senedi Bordrosu", "Borç Çeki Bordrosu", "Borç Senedi Bordrosu" };
            var sb = new StringBuilder();
            sb.AppendLine($"{adlar[t]} {bordroNo}  (dizayn {dizaynNo})");
            double toplam = 0;
            foreach (DataRow r in evraklar.Rows)
            {
                double tutar = r["SC_TUTAR"] is DBNull ? 0 : Convert.ToDouble(r["SC_TUTAR"]);
                sb.AppendLine($"{r["SC_NO"],-15} {r["SC_SERINO"],-20} {r["SC_VERENK"],-20} {Tarih(KayitNesnesi.Donustur(r["SC_VADE"], typeof(DateTime?)) as DateTime?),10} {Fatura.Sayi(tutar),14}");
                toplam += tutar;
            }
            sb.AppendLine($"Evrak sayısı: {evraklar.Rows.Count}  Toplam: {Fatura.Sayi(toplam)}");
            Yaz(sb.ToString());
        }

        /// <summary>Prints the cash record the Kasa object stands on, with its VAT lines.</summary>
        public void KasaBasim(Kasa kasa, int dizaynNo, TKasaBasimTipi basimTipi)
        {
            if (!kasa.Konumda)
            {
                throw new InvalidOperationException("Kasa kaydı okunmadı.");
            }
            string ad = basimTipi == TKasaBasimTipi.kbFis ? "Kasa Fişi" : kasa.IO == "G" ? "Tahsilat Makbuzu" : "Tediye Makbuzu";
            var sb = new StringBuilder();
            sb.AppendLine($"{ad} {kasa.KSMAS_KOD};{kasa.SIRA}  (dizayn {dizaynNo})");
            sb.AppendLine($"Tarih: {Tarih(kasa.TARIH)}  Fiş no: {kasa.FISNO}  Tip: {kasa.TIP}  Kod: {kasa.KOD}");
            sb.AppendLine($"Açıklama: {kasa.ACIKLAMA}");
            for (int i = 0; i < kasa.KdvKalemAdedi; i++)
            {
                KasaKdv k = kasa.get_KdvKalem(i);
                sb.AppendLine($"KDV %{Fatura.Sayi(k.KDV_ORANI)}  Matrah: {Fatura.Sayi(k.MATRAH)}  KDV: {Fatura.Sayi(k.KDV_TUTARI)}");
            }
            sb.AppendLine($"Tutar: {Fatura.Sayi(kasa.TUTAR)}");
            Yaz(sb.ToString());
        }

        /// <summary>Prints a saved statement with the names of who prepared, checked and approved it.</summary>
        public void DekontBasimDizaynNo(int dizaynNo, string seri, int dekontNo, string hazirlayan, string onaylayan, string kontrolEden)
        {
            var dekont = new Dekomas(sirket);
            dekont.BelgeGetir(seri, dekontNo);
            var sb = new StringBuilder();
            sb.AppendLine($"Dekont {seri};{dekontNo}  (dizayn {dizaynNo})");
            sb.AppendLine($"Tarih: {Tarih(dekont.Tarih)}");
            double borc = 0, alacak = 0;
            for (int i = 0; i < dekont.KalemAdedi; i++)
            {
                Dekont k = dekont.Kalem(i);
                sb.AppendLine($"{k.DekontTip,-12} {k.KOD,-20} {k.ACIKLAMA,-30} {Fatura.Sayi(k.BORC),14} {Fatura.Sayi(k.ALACAK),14}");
                borc += k.BORC;
                alacak += k.ALACAK;
            }
            sb.AppendLine($"Toplam borç: {Fatura.Sayi(borc)}  Toplam alacak: {Fatura.Sayi(alacak)}");
            sb.AppendLine($"Hazırlayan: {hazirlayan}  Kontrol eden: {kontrolEden}  Onaylayan: {onaylayan}");
            Yaz(sb.ToString());
        }

        /// <summary>Hands the printed document over as PDFPath says: Base64 in PDFPath, or into the file it names.</summary>
        private void Yaz(string belge)
        {
            if (PDFPath == Base64Etiketi)
            {
                PDFPath = Convert.ToBase64String(Encoding.UTF8.GetBytes(belge));
            }
            else
            {
                File.WriteAllText(PDFPath, belge, Encoding.UTF8);
            }
        }

        private static string Tarih(DateTime? t)
        {
            return t?.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        }
    }
}
