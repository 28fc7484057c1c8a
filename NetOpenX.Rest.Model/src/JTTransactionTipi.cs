namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// ttBaslat is 0, and reordering members changes their integer values.
    /// </summary>
    public enum JTTransactionTipi
    {
        ttBaslat,
        ttBitir,
        ttGeriAl
    }
}
