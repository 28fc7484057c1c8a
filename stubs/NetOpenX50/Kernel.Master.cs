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
    }
}
