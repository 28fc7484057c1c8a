using System;

namespace ParametersModel
{
    /// <summary>
    /// Marks a field or property of an algorithm as one of its run parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ParameterInfoAttribute : Attribute
    {
    }
}
