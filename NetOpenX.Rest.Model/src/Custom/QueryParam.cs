namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The body of an ad-hoc query: its T-SQL text.</summary>
    public class QueryParam
    {
        public string TSql { get; set; }
    }
}
