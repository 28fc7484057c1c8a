namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// sistBitti is 0, so an unset state equals sistBitti rather than sistBaslamadi.
    /// </summary>
    public enum JTSubIsEmriStateType
    {
        sistBitti,
        sistBasladiBitmedi,
        sistBaslamadi
    }
}
