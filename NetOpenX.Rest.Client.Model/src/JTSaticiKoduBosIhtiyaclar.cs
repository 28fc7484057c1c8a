namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// biGetirilmesin is 0, so an unset field of this type holds it.
	/// </summary>
	public enum JTSaticiKoduBosIhtiyaclar
	{
		biGetirilmesin,
		biGetirilsin,
		biBosOlanGetirilsin
	}
}
