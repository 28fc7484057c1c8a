namespace NetOpenX.Rest.Client.Model.Enums
{
	public enum JTVTTipi
	{
        vtMSSQL,
        /// <summary>
        /// vtReserved takes the value 1, which keeps vtOracle at 2 and vtAS400 at 3.
        /// </summary>
        vtReserved,
        vtOracle,
        vtAS400
	}
}
