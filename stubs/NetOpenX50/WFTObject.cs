// Stand-in for the ERP kernel COM library NetOpenX50: WFTObject, the workflow object (table TBLISAKIS). A workflow
// has a number of steps; each run moves it one step on, and it is done at its last step.
using System;

namespace NetOpenX50
{
    /// <summary>A workflow: its steps, the step it stands on, its state, who ran it last and when.</summary>
    public class WFTObject : KayitNesnesi
    {
        internal WFTObject(Sirket sirket) : base(sirket, "TBLISAKIS", "TBLISAKIS", "ISAKIS_KODU")
        {
        }

        public string ISAKIS_KODU { get; set; }

        public string ACIKLAMA { get; set; }

        public int ADIM_SAYISI { get; set; }

        /// <summary>The last step run (0 before the first run).</summary>
        public int ADIM { get; set; }

        /// <summary>B waiting, D under way, T done.</summary>
        public string DURUM { get; set; }

        public DateTime? SON_CALISMA { get; set; }

        public string CALISTIRAN { get; set; }

        /// <summary>
        /// Runs the stored workflow named by ISAKIS_KODU: reads it and moves it to its next step. kayitDuzelt stores
        /// the state after the run. Refused when the workflow does not exist or is already done.
        /// </summary>
        public void Calistir()
        {
            string kod = ISAKIS_KODU;
            if (!AnahtarlaOku(kod))
            {
                throw new InvalidOperationException("İş akışı bulunamadı: " + kod);
            }
            if (ADIM >= ADIM_SAYISI)
            {
                throw new InvalidOperationException("İş akışı tamamlandı: " + kod);
            }
            ADIM++;
            DURUM = ADIM == ADIM_SAYISI ? "T" : "D";
            SON_CALISMA = DateTime.Now;
            CALISTIRAN = Sirket.KullaniciAdi;
        }
    }
}
