// Stand-in for the ERP kernel COM library NetOpenX50: the shared behaviour of the record objects that keep a
// primary part (TemelBilgi) and a supplementary part (EkBilgi) in two tables joined by the same key (Cari, Stok,
// MuPlan).
using System.Reflection;

namespace NetOpenX50
{
    /// <summary>
    /// A record of two parts: the primary part decides what is read; the supplementary part follows it by the
    /// key and is written (inserted when missing) and deleted with it.
    /// </summary>
    public abstract class TemelEkKayit<TTemel, TEk>
        where TTemel : KayitNesnesi
        where TEk : KayitNesnesi
    {
        private readonly TTemel temel;
        private readonly TEk ek;
        private readonly PropertyInfo temelAnahtar;
        private readonly PropertyInfo ekAnahtar;

        protected TemelEkKayit(TTemel temel, TEk ek, string anahtar)
        {
            this.temel = temel;
            this.ek = ek;
            temelAnahtar = typeof(TTemel).GetProperty(anahtar);
            ekAnahtar = typeof(TEk).GetProperty(anahtar);
            TransactSupport = true;
        }

        public bool TransactSupport { get; set; }

        public TTemel TemelBilgi()
        {
            return temel;
        }

        public TEk EkBilgi()
        {
            return ek;
        }

        /// <summary>Opens a selection of primary parts or moves within it; a move brings the supplementary part along.</summary>
        public bool kayitOku(TOkumaTipi tip = TOkumaTipi.otIlk, string filtre = "")
        {
            bool bulundu = temel.kayitOku(tip, filtre);
            if (bulundu && tip != TOkumaTipi.otAc)
            {
                ek.Temizle();
                ek.AnahtarlaOku(temelAnahtar.GetValue(temel));
            }
            return bulundu;
        }

        public void kayitYeni()
        {
            temel.kayitYeni();
            ekAnahtar.SetValue(ek, temelAnahtar.GetValue(temel));
            ek.kayitYeni();
        }

        public void kayitDuzelt()
        {
            temel.kayitDuzelt();
            ekAnahtar.SetValue(ek, temelAnahtar.GetValue(temel));
            if (ek.Konumda)
            {
                ek.kayitDuzelt();
            }
            else
            {
                ek.kayitYeni();
            }
        }

        public void kayitSil()
        {
            if (ek.Konumda)
            {
                ek.kayitSil();
            }
            temel.kayitSil();
            ek.Temizle();
        }
    }
}
