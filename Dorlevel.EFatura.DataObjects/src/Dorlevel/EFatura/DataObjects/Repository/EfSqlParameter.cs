using System;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// A parameter name paired with a property name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EfSqlParameter
    {
        public String ParameterName { get; set; }

        public String ParameterPropertyName { get; set; }
    }
}
