namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// Only two members, and the default value 0 means tsSifrele.
    /// </summary>
    public enum JTSifrelemeTipi
    {
        tsSifrele,
        tsSifreCoz
    }
}
