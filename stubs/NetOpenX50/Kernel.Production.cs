// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel's factory methods of the production documents
// (finished-goods receipts from production orders, producer receipts).
namespace NetOpenX50
{
    public partial class Kernel
    {
        public SerbestUSK yeniSerbestUSK(Sirket sirket)
        {
            return new SerbestUSK(sirket);
        }

        public Mustahsil yeniMustahsil(Sirket sirket, string cariKodu)
        {
            return new Mustahsil(sirket, cariKodu);
        }
    }
}
