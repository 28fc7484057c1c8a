namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// The printing resource (BasimBll, kernel object Basim). It has no record of its own: documents are printed by
    /// its named methods, each with its print parameter (ItemSlipsPrintParam, GLSlipsPrintParam, ...).
    /// </summary>
    public class Print
    {
    }
}
