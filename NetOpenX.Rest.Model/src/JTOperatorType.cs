namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// Members take implicit values 0 to 9, so the default is otEquals, not otNone.
    /// </summary>
    public enum JTOperatorType
    {
        otEquals,
        otLess,
        otLessEqual,
        otGreater,
        otGreaterEqual,
        otLike,
        otBetween,
        otIn,
        otNotEquals,
        otNone
    }
}
