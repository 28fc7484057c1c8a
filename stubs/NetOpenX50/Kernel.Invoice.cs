// Stand-in for the ERP kernel COM library NetOpenX50: the kernel's factory methods of documents (invoices,
// dispatches, orders, warehouse slips), batch invoicing, dynamic warehouse slips and e-documents.
namespace NetOpenX50
{
    public partial class Kernel
    {
        public Fatura yeniFatura(Sirket sirket, TFaturaTip tip)
        {
            return new Fatura(sirket, tip);
        }

        public TopluFatura yeniTopluFatura(Sirket sirket, TFaturaTip tip)
        {
            return new TopluFatura(sirket, tip);
        }

        public DinamikDepo yeniDinamikDepo(Sirket sirket, TDepoHareketTipi hareketTipi, TDepoBelgeTipi belgeTipi)
        {
            return new DinamikDepo(sirket, hareketTipi, belgeTipi);
        }

        public EBelge yeniEBelge(Sirket sirket, TEBelgeTip tip)
        {
            return new EBelge(sirket, tip);
        }
    }
}
