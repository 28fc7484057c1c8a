namespace NetOpenX.Rest.Model.Enums
{
    public enum JTVTTipi
    {
        vtMSSQL,
        /// <summary>
        /// vtReserved holds value 1, which keeps vtOracle at 2 and vtAS400 at 3.
        /// </summary>
        vtReserved,
        vtOracle,
        vtAS400
    }
}
