namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// ttBaslat is 0 and is the default, and ttGeriAl is 2.
	/// </summary>
	public enum JTTransactionTipi
	{
		ttBaslat,
		ttBitir,
		ttGeriAl
	}
}
