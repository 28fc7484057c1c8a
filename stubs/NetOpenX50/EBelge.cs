// Stand-in for the ERP kernel COM library NetOpenX50: EBelge, the record of an electronic document (e-invoice,
// e-archive invoice, e-dispatch) sent for a saved document.
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace NetOpenX50
{
    /// <summary>Kinds of electronic documents.</summary>
    public enum TEBelgeTip
    {
        ebEFatura,
        ebEArsiv,
        ebEIrsaliye
    }

    /// <summary>An electronic document record (table TBLEBELGE).</summary>
    public class EBelge
    {
        private readonly Sirket sirket;

        internal EBelge(Sirket sirket, TEBelgeTip tip)
        {
            this.sirket = sirket;
            Tip = tip;
        }

        public TEBelgeTip Tip { get; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        /// <summary>The document's universal id (made on saving when not given).</summary>
        public string ETTN { get; set; }

        public string Senaryo { get; set; }

        public string Durum { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Records the e-document of a document number; one per kind and number.</summary>
        public void kayitYeni()
        {
            if (string.IsNullOrEmpty(BelgeNo))
            {
                throw new InvalidOperationException("Belge numarası verilmedi.");
            }
            ETTN = string.IsNullOrEmpty(ETTN) ? Guid.NewGuid().ToString().ToUpperInvariant() : ETTN;
            Tarih = Tarih ?? DateTime.Today;
            Durum = string.IsNullOrEmpty(Durum) ? "Gönderilecek" : Durum;
            KAYITYAPANKUL = sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            using (DbConnection cnn = sirket.Baglan())
            {
                KayitYazici.Ekle(sirket, cnn, null, "TBLEBELGE", new Dictionary<string, object>
                {
                    { "TIP", (int)Tip }, { "BELGE_NO", BelgeNo }, { "CARI_KOD", CariKod }, { "TARIH", Tarih }, { "ETTN", ETTN },
                    { "SENARYO", Senaryo }, { "DURUM", Durum }, { "KAYITYAPANKUL", KAYITYAPANKUL }, { "KAYITTARIHI", KAYITTARIHI }
                });
            }
        }
    }
}
