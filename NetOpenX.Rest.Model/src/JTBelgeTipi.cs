namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>Kind of a finished-goods receipt (the kernel's TBelgeTipi, same members and values).</summary>
    public enum JTBelgeTipi
    {
        btUretim,
        btFason,
        btDemontaj
    }
}
