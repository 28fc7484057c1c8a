namespace Dorlevel.Framework.Utils.Extensions
{
    /// <summary>
    /// Null checks written as extension calls.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// True when the value is not null; an empty Nullable counts as null.
        /// </summary>
        public static bool Assigned(this object value)
        {
            return value != null;
        }
    }
}
