namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// tkHepsi is 2, the last value, and the default is tkHamAmbTicMal.
	/// </summary>
	public enum JTTurKisit
	{
		tkHamAmbTicMal,
		tkMamYarMamYarUr,
		tkHepsi
	}
}
