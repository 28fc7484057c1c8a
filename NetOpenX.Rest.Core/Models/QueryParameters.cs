using System.Collections.Generic;

namespace NetOpenX.Rest.Core.Models
{
    /// <summary>
    /// The query parameters of a call: filter (a WHERE condition), fields, paging, sort, expand level and, for the
    /// ad-hoc query resource, the T-SQL text.
    /// </summary>
    public class QueryParameters
    {
        /// <summary>Expand level that reads every sub-record too.</summary>
        public const string ExpandFull = "full";

        public QueryParameters()
        {
            Fields = new List<string>();
            Limit = 50;
        }

        public List<string> Fields { get; set; }

        public string Filter { get; set; }

        public string Sort { get; set; }

        /// <summary>Page size; 0 or less reads all rows.</summary>
        public int Limit { get; set; }

        public int Offset { get; set; }

        public string ExpandLevel { get; set; }

        public bool IsExpandLevelFull
        {
            get { return string.Equals(ExpandLevel, ExpandFull, System.StringComparison.OrdinalIgnoreCase); }
        }

        public string TSql { get; set; }

        /// <summary>Adds a condition to the filter with AND.</summary>
        public void FilterAppendCondition(string condition)
        {
            if (string.IsNullOrWhiteSpace(condition))
            {
                return;
            }
            Filter = string.IsNullOrWhiteSpace(Filter) ? condition : "(" + Filter + ") AND (" + condition + ")";
        }

        /// <summary>A deep copy.</summary>
        public QueryParameters Clone()
        {
            var copy = (QueryParameters)MemberwiseClone();
            copy.Fields = Fields == null ? null : new List<string>(Fields);
            return copy;
        }
    }
}
