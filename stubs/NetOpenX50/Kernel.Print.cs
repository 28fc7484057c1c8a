// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel's factory methods of the print group (printing
// documents by design number, and workflow objects).
namespace NetOpenX50
{
    public partial class Kernel
    {
        /// <summary>A new print object of the company.</summary>
        public Basim yeniBasim(Sirket sirket)
        {
            return new Basim(sirket);
        }

        /// <summary>A new, empty workflow object of the company.</summary>
        public WFTObject yeniIsAkis(Sirket sirket)
        {
            return new WFTObject(sirket);
        }
    }
}
