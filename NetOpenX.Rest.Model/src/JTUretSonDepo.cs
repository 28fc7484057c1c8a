namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// The default value 0 is usdAktif, so usdTum must be chosen explicitly.
    /// </summary>
    public enum JTUretSonDepo
    {
        usdAktif,
        usdTum
    }
}
