using System;

namespace NetOpenX.Rest.Core.Extention
{
    /// <summary>Conversions between the model's enums and the kernel's.</summary>
    public static class EnumExtention
    {
        /// <summary>The value of a model enum, to be cast to the kernel enum of the same members.</summary>
        public static int ToJEnum(this Enum value)
        {
            return Convert.ToInt32(value);
        }
    }
}
