namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// ukHepsi is 0 and is the default, and ukDegisenler is 1.
	/// </summary>
	public enum JTUpdateKodu
	{
		ukHepsi,
		ukDegisenler
	}
}
