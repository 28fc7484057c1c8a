// Stand-in for the ERP kernel COM library NetOpenX50: DinamikDepo, the dynamic warehouse slip that spreads a saved
// document's lines over warehouse cells (DepoHareket per line, HucreHareketKalem per cell), and writes the cell
// movements.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>Direction of a warehouse movement.</summary>
    public enum TDepoHareketTipi
    {
        dhGiris,
        dhCikis
    }

    /// <summary>The kind of document whose lines are placed in cells.</summary>
    public enum TDepoBelgeTipi
    {
        dbSatisFaturasi,
        dbAlisFaturasi,
        dbSatisIrsaliyesi,
        dbAlisIrsaliyesi
    }

    /// <summary>A dynamic warehouse slip of one document.</summary>
    public class DinamikDepo
    {
        private readonly Sirket sirket;
        private readonly List<DepoHareket> hareketler = new List<DepoHareket>();

        internal DinamikDepo(Sirket sirket, TDepoHareketTipi hareketTipi, TDepoBelgeTipi belgeTipi)
        {
            this.sirket = sirket;
            HareketTipi = hareketTipi;
            BelgeTipi = belgeTipi;
        }

        public TDepoHareketTipi HareketTipi { get; }

        public TDepoBelgeTipi BelgeTipi { get; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        public int HareketAdedi
        {
            get { return hareketler.Count; }
        }

        public DepoHareket get_Hareket(int index)
        {
            return hareketler[index];
        }

        /// <summary>Reads the document's lines as the movements to place.</summary>
        public void KalemleriHazirla()
        {
            var belge = new Fatura(sirket, BelgeFaturaTipi());
            belge.OkuUst(BelgeNo, CariKod);
            belge.OkuKalem();
            Tarih = Tarih ?? belge.Ust().Tarih;
            hareketler.Clear();
            for (int i = 0; i < belge.KalemAdedi; i++)
            {
                FatKalem k = belge.get_Kalem(i);
                hareketler.Add(new DepoHareket { Sira = k.Sira, StokKodu = k.StokKodu, Miktar = k.STra_GCMIK, DepoKodu = k.DEPO_KODU });
            }
        }

        /// <summary>Writes the cell movements; each line's cell quantities, with those of earlier slips, must not exceed its quantity.</summary>
        public void HareketleriIsle()
        {
            using (DbConnection cnn = sirket.Baglan())
            using (DbTransaction tx = cnn.BeginTransaction())
            {
                foreach (DepoHareket h in hareketler)
                {
                    object onceki = KayitYazici.Calistir(sirket, cnn, tx, "SELECT SUM(MIKTAR) FROM TBLHUCREHAR WHERE BELGE_TIPI = @p0 AND BELGE_NO = @p1"
                        + " AND (CARI_KOD = @p2 OR (CARI_KOD IS NULL AND @p2 IS NULL)) AND KALEM_SIRA = @p3", (int)BelgeTipi, BelgeNo, CariKod, h.Sira);
                    if (Convert.ToDouble(onceki) + h.Kalemler.Sum(k => k.Miktar) > h.Miktar + 1e-9)
                    {
                        throw new InvalidOperationException($"Hücre miktarları kalem miktarını aşıyor: {h.StokKodu}");
                    }
                    foreach (HucreHareketKalem k in h.Kalemler)
                    {
                        KayitYazici.Ekle(sirket, cnn, tx, "TBLHUCREHAR", new Dictionary<string, object>
                        {
                            { "BELGE_TIPI", (int)BelgeTipi }, { "BELGE_NO", BelgeNo }, { "CARI_KOD", CariKod }, { "KALEM_SIRA", h.Sira },
                            { "HAREKET_TIPI", HareketTipi == TDepoHareketTipi.dhGiris ? "G" : "C" }, { "STOK_KODU", h.StokKodu },
                            { "DEPO_KODU", h.DepoKodu }, { "HUCRE_KODU", k.HucreKodu }, { "MIKTAR", k.Miktar }, { "TARIH", Tarih }
                        });
                    }
                }
                tx.Commit();
            }
        }

        private TFaturaTip BelgeFaturaTipi()
        {
            switch (BelgeTipi)
            {
                case TDepoBelgeTipi.dbSatisFaturasi: return TFaturaTip.ftSFat;
                case TDepoBelgeTipi.dbAlisFaturasi: return TFaturaTip.ftAFat;
                case TDepoBelgeTipi.dbSatisIrsaliyesi: return TFaturaTip.ftSIrs;
                default: return TFaturaTip.ftAIrs;
            }
        }
    }

    /// <summary>A line of the document to place in cells.</summary>
    public class DepoHareket
    {
        internal readonly List<HucreHareketKalem> Kalemler = new List<HucreHareketKalem>();

        public int Sira { get; internal set; }

        public string StokKodu { get; internal set; }

        public double Miktar { get; internal set; }

        public int? DepoKodu { get; internal set; }

        public int HucreHareketAdedi
        {
            get { return Kalemler.Count; }
        }

        public HucreHareketKalem YeniHucreHareketKalem(string hucreKodu)
        {
            var k = new HucreHareketKalem { HucreKodu = hucreKodu, StokKodu = StokKodu };
            Kalemler.Add(k);
            return k;
        }

        public HucreHareketKalem get_HucreHareketKalem(int index)
        {
            return Kalemler[index];
        }
    }

    /// <summary>The quantity of a line placed in one cell.</summary>
    public class HucreHareketKalem
    {
        public string HucreKodu { get; set; }

        public string StokKodu { get; internal set; }

        public double Miktar { get; set; }
    }
}
