namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A serial of a document line (or of a receipt's product): serial numbers, descriptions, quantity.</summary>
    public partial class ItemSlipLineSeries
    {
        public string Seri1 { get; set; }

        public string Seri2 { get; set; }

        public string Aciklama1 { get; set; }

        public string Aciklama2 { get; set; }

        public double? Miktar { get; set; }
    }
}
