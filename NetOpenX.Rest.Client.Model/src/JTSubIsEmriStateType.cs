namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// sistBitti is 0, so an unset state holds sistBitti, not sistBaslamadi.
	/// </summary>
	public enum JTSubIsEmriStateType
	{
		sistBitti, 
		sistBasladiBitmedi,
		sistBaslamadi
	}
}
