namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A statement line (Dekont).</summary>
    public partial class Statements
    {
    }
}
