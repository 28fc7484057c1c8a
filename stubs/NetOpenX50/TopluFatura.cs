// Stand-in for the ERP kernel COM library NetOpenX50: TopluFatura, batch invoicing of open dispatches (one invoice
// per customer), and TStringList, the kernel's list of strings.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>A list of strings handed out by the kernel.</summary>
    public class TStringList
    {
        internal readonly List<string> Items = new List<string>();

        public int Count
        {
            get { return Items.Count; }
        }

        public string get_Strings(int index)
        {
            return Items[index];
        }
    }

    /// <summary>
    /// Invoices the open dispatches (not yet converted) of the invoice type's side: those of one customer when
    /// CariKod is given, in the date range when given; each customer's dispatches become one invoice.
    /// </summary>
    public class TopluFatura
    {
        private readonly Sirket sirket;

        internal TopluFatura(Sirket sirket, TFaturaTip tip)
        {
            if (tip != TFaturaTip.ftSFat && tip != TFaturaTip.ftAFat)
            {
                throw new ArgumentException("Toplu faturalama yalnız satış/alış faturası için yapılır.");
            }
            this.sirket = sirket;
            FaturaTip = tip;
            Faturalasanlar = new TStringList();
        }

        public TFaturaTip FaturaTip { get; }

        /// <summary>Series of the new invoices' numbers.</summary>
        public string Seri { get; set; }

        public string CariKod { get; set; }

        public DateTime? BaslangicTarihi { get; set; }

        public DateTime? BitisTarihi { get; set; }

        /// <summary>Date of the invoices (today when not given).</summary>
        public DateTime? FaturaTarihi { get; set; }

        /// <summary>Number of invoices made by the last run.</summary>
        public int FaturaAdedi
        {
            get { return Faturalasanlar.Count; }
        }

        /// <summary>Numbers of the invoices made.</summary>
        public TStringList Faturalasanlar { get; }

        public void IrsaliyeleriFaturalastir()
        {
            TFaturaTip irsTip = FaturaTip == TFaturaTip.ftSFat ? TFaturaTip.ftSIrs : TFaturaTip.ftAIrs;
            var kosul = "Tip = @p0 AND HEDEF_BELGE_NO IS NULL AND (@p1 IS NULL OR CariKod = @p1) AND (@p2 IS NULL OR Tarih >= @p2) AND (@p3 IS NULL OR Tarih <= @p3)";
            DataTable acik;
            using (DbConnection cnn = sirket.Baglan())
            {
                acik = KayitYazici.Sorgu(sirket, cnn, null, "SELECT FATIRS_NO, CariKod FROM TBLFATUIRS WHERE " + kosul + " ORDER BY CariKod, Tarih, FATIRS_NO",
                    Fatura.TipKodu(irsTip), string.IsNullOrEmpty(CariKod) ? null : CariKod, BaslangicTarihi, BitisTarihi);
            }
            Faturalasanlar.Items.Clear();
            foreach (IGrouping<string, DataRow> cari in acik.Rows.Cast<DataRow>().GroupBy(r => Convert.ToString(r["CariKod"])))
            {
                var fatura = new Fatura(sirket, FaturaTip);
                FatUst ust = fatura.Ust();
                ust.FATIRS_NO = fatura.YeniNumara(Seri);
                ust.CariKod = cari.Key;
                ust.Tarih = FaturaTarihi ?? DateTime.Today;
                var irsaliyeler = new List<Fatura>();
                foreach (DataRow r in cari)
                {
                    var irs = new Fatura(sirket, irsTip);
                    irs.OkuUst(Convert.ToString(r["FATIRS_NO"]), cari.Key);
                    irs.OkuKalem();
                    for (int i = 0; i < irs.KalemAdedi; i++)
                    {
                        fatura.KalemEkle(irs.get_Kalem(i));
                    }
                    irsaliyeler.Add(irs);
                }
                ust.KAYNAK_BELGE_NO = string.Join(",", irsaliyeler.Select(x => x.Ust().FATIRS_NO));
                fatura.kayitYeni();
                foreach (Fatura irs in irsaliyeler)
                {
                    irs.HedefIsaretle(ust.FATIRS_NO);
                }
                Faturalasanlar.Items.Add(ust.FATIRS_NO);
            }
        }
    }
}
