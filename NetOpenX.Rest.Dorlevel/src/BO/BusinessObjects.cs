namespace NetOpenX.Rest.Dorlevel.BO
{
    /// <summary>
    /// The namespace of the service's business objects, which DekomasBll and DinamikDepoBll import; none of
    /// its members is used yet.
    /// </summary>
    internal static class BusinessObjects
    {
    }
}
