namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// Values run 0 to 8 in declaration order, and inserting a member shifts every later number.
    /// </summary>
    public enum JTPosTipi
    {
        ptIBMGenius,
        ptIBMSPS,
        ptInterpos,
        ptIBMPos,
        ptNCR7400,
        ptSiemensMarket,
        ptSiemensTera,
        ptEscortPos,
        ptBBCPos
    }
}
