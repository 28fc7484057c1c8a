namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// Members are numbered from 0 in declaration order, so otIlk is 0 and otAc is 4.
	/// </summary>
	public enum JTOkumaTipi
	{
		otIlk, 
		otSonraki,
		otOnceki,
		otSon,
		otAc
	}
}
