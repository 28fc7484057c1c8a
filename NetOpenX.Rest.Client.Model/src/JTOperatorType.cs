namespace NetOpenX.Rest.Client.Model.Enums
{
	/// <summary>
	/// otNone is 9, the last value, while default(JTOperatorType) is otEquals, not otNone.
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
