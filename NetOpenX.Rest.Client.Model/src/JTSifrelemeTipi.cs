namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// There are only two values: tsSifrele is 0 and tsSifreCoz is 1.
	/// </summary>
	public enum JTSifrelemeTipi
	{
		tsSifrele,
		tsSifreCoz
	}
}
