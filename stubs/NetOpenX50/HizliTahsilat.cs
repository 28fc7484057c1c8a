// Stand-in for the ERP kernel COM library NetOpenX50: HizliTahsilat, a quick collection line (cash or card payment
// taken with a document); Fatura keeps the ones made with it and saves them with the document.
using System;

namespace NetOpenX50
{
    /// <summary>A quick collection line.</summary>
    public class HizliTahsilat
    {
        public string KasaKod { get; set; }

        public DateTime? Tarih { get; set; }

        public double Tutar { get; set; }

        public string Aciklama { get; set; }
    }
}
