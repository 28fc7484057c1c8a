namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// Values run from 0 in declaration order, so inserting a member renumbers every member after
	/// it.
	/// </summary>
	public enum JTPosTipi
	{
		ptIBMGenius,
		ptIBMSPS,
		ptInterpos,
		ptIBMPos,
		ptNCR7400,
		ptSiemensMarket,
		ptSiemensTera,
		ptEscortPos,
		ptBBCPos
	}
}
