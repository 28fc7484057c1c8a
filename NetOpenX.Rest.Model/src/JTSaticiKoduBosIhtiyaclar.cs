namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// Implicit values 0 to 2, so an unset field reads as biGetirilmesin.
    /// </summary>
    public enum JTSaticiKoduBosIhtiyaclar
    {
        biGetirilmesin,
        biGetirilsin,
        biBosOlanGetirilsin
    }
}
