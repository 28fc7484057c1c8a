// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel's factory methods of the ledger group
// (general-ledger vouchers and statements).
namespace NetOpenX50
{
    public partial class Kernel
    {
        /// <summary>A new, empty general-ledger voucher of the company.</summary>
        public FisAna yeniFis(Sirket sirket)
        {
            return new FisAna(sirket);
        }

        /// <summary>A new, empty statement document of the company.</summary>
        public Dekomas yeniDekomas(Sirket sirket)
        {
            return new Dekomas(sirket);
        }
    }
}
