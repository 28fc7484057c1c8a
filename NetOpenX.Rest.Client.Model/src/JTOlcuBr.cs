namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// Olcu_Br1 has the value 0, not 1, so each name's suffix is one more than its number.
	/// </summary>
	public enum JTOlcuBr
	{
		Olcu_Br1, 
		Olcu_Br2,
		Olcu_Br3
	}
}
