// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel's factory methods of the master data and movement
// record objects.
namespace NetOpenX50
{
    public partial class Kernel
    {
        public Cari yeniCari(Sirket sirket)
        {
            return new Cari(sirket);
        }

        public Stok yeniStok(Sirket sirket)
        {
            return new Stok(sirket);
        }

        public MuPlan YeniMuPlan(Sirket sirket)
        {
            return new MuPlan(sirket);
        }

        public Doviz yeniDoviz(Sirket sirket)
        {
            return new Doviz(sirket);
        }

        public Kur yeniKur(Sirket sirket)
        {
            return new Kur(sirket);
        }

        public CariHareket yeniCariHareket(Sirket sirket)
        {
            return new CariHareket(sirket);
        }

        public StokHareket yeniStokHareket(Sirket sirket)
        {
            return new StokHareket(sirket);
        }
    }
}
