namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of a statement document: series and number.</summary>
    public class StatementsHeaderParam
    {
        public string Seri_No { get; set; }

        public int Dekont_No { get; set; }
    }
}
