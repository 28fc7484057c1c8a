namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// usdAktif is 0 and is the default, and usdTum is 1.
	/// </summary>
	public enum JTUretSonDepo
	{
		usdAktif,
		usdTum
	}
}
