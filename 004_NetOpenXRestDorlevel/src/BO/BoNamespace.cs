namespace NetOpenX.Rest.Dorlevel.BO
{
    /// <summary>
    /// Holds the NetOpenX.Rest.Dorlevel.BO namespace that DinamikDepoBll and DekomasBll import; no business object of
    /// it is used by them.
    /// </summary>
    internal static class BoNamespace
    {
    }
}
