using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NetOpenX.Rest.Utils
{
    /// <summary>Small checks the business classes make on any object, table, list and enum.</summary>
    public static class Extensions
    {
        /// <summary>True when the object is there (a string also must not be empty).</summary>
        public static bool isAssigned(this object obj)
        {
            return obj != null && !(obj is DBNull) && !(obj is string s && s.Length == 0);
        }

        public static bool isNotAssigned(this object obj)
        {
            return !obj.isAssigned();
        }

        public static bool HasItems(this DataTable table)
        {
            return table != null && table.Rows.Count > 0;
        }

        public static bool HasItems<T>(this IEnumerable<T> list)
        {
            return list != null && list.Any();
        }

        /// <summary>True when the enum value's name is one of the names given.</summary>
        public static bool Contains(this Enum value, params string[] names)
        {
            return value != null && names.Contains(value.ToString());
        }
    }
}
