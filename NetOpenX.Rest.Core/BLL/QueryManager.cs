using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NetOpenX.Rest.Core.AttributeClasses;
using NetOpenX.Rest.Core.Models;

namespace NetOpenX.Rest.Core.BLL
{
    /// <summary>
    /// Builds the SQL Server SQL of a call from the model class's metadata and the query parameters: a count and a
    /// page for lists, single reads by key, simple filtered reads and distinct lists.
    /// </summary>
    public class QueryManager
    {
        public QueryManager(QueryParameters qpm)
        {
            this.qpm = qpm ?? new QueryParameters();
        }

        public QueryParameters qpm { get; private set; }

        /// <summary>The last page (or single, or simple) query built.</summary>
        public string LastQuery { get; private set; }

        /// <summary>The count query of the last list built.</summary>
        public string LastCountQuery { get; private set; }

        /// <summary>A copy with its own query parameters.</summary>
        public QueryManager Copy()
        {
            return new QueryManager(qpm.Clone());
        }

        /// <summary>Clears fields, filter, sort and paging.</summary>
        public void Reset()
        {
            qpm.Fields = new List<string>();
            qpm.Filter = null;
            qpm.Sort = null;
            qpm.Offset = 0;
            qpm.Limit = 0;
            LastQuery = null;
            LastCountQuery = null;
        }

        /// <summary>Builds the count (LastCountQuery) and the page (LastQuery) of a list; returns the page.</summary>
        public string GenerateSelectQuery(Type type, string table = null)
        {
            TableMeta meta = TableMeta.Of(type);
            string from = From(meta, table) + Where();
            LastCountQuery = "SELECT COUNT(*) FROM " + from;
            LastQuery = "SELECT " + SelectList(meta) + " FROM " + from + OrderBy(meta) + Page();
            return LastQuery;
        }

        /// <summary>Builds the count and the page of the distinct values of one column; returns the page.</summary>
        public string GenerateDistinctSelectQuery(Type type, string distinctField, string table)
        {
            TableMeta meta = TableMeta.Of(type);
            string column = meta.Column(distinctField);
            string from = From(meta, table) + Where();
            LastCountQuery = "SELECT COUNT(DISTINCT " + column + ") FROM " + from;
            LastQuery = "SELECT DISTINCT " + column + " FROM " + from + " ORDER BY " + column + Page();
            return LastQuery;
        }

        /// <summary>Reads the rows of one key (its parts separated by ';'), honouring the fields asked for.</summary>
        public string GenerateSingleQuery(Type type, object key)
        {
            TableMeta meta = TableMeta.Of(type);
            string[] parts = Convert.ToString(key).Split(';');
            if (parts.Length != meta.Keys.Length)
            {
                throw new ArgumentException("Anahtar " + meta.Keys.Length + " parçalı olmalı: " + string.Join(";", meta.Keys));
            }
            var where = new StringBuilder();
            for (int i = 0; i < parts.Length; i++)
            {
                where.Append(i == 0 ? " WHERE " : " AND ").Append(meta.Keys[i]).Append(" = N'").Append(parts[i].Replace("'", "''")).Append("'");
            }
            LastQuery = "SELECT " + SelectList(meta) + " FROM " + From(meta, null) + where + " ORDER BY " + meta.Sort;
            return LastQuery;
        }

        /// <summary>Reads every row the filter gives, without paging.</summary>
        public string GenerateSimpleQuery(Type type, string table = null)
        {
            TableMeta meta = TableMeta.Of(type);
            LastQuery = "SELECT " + SelectList(meta) + " FROM " + From(meta, table) + Where() + OrderBy(meta);
            return LastQuery;
        }

        private static string From(TableMeta meta, string table)
        {
            return (string.IsNullOrEmpty(table) ? meta.Table : table) + " WITH (NOLOCK)";
        }

        private string SelectList(TableMeta meta)
        {
            IEnumerable<string> columns = qpm.Fields != null && qpm.Fields.Count > 0
                ? qpm.Fields.Where(f => !string.IsNullOrWhiteSpace(f)).Select(meta.Column).Distinct()
                : meta.Columns.Keys;
            return string.Join(", ", columns);
        }

        private string Where()
        {
            return string.IsNullOrWhiteSpace(qpm.Filter) ? "" : " WHERE " + qpm.Filter;
        }

        /// <summary>ORDER BY from the sort asked for ("column [ASC|DESC], ..."), else the model's default sort.</summary>
        private string OrderBy(TableMeta meta)
        {
            if (string.IsNullOrWhiteSpace(qpm.Sort))
            {
                return " ORDER BY " + meta.Sort;
            }
            var items = new List<string>();
            foreach (string item in qpm.Sort.Split(','))
            {
                string[] words = item.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string direction = words.Length > 1 ? words[1].ToUpperInvariant() : "ASC";
                if (words.Length == 0 || words.Length > 2 || (direction != "ASC" && direction != "DESC"))
                {
                    throw new ArgumentException("Geçersiz sıralama: " + item);
                }
                items.Add(meta.Column(words[0]) + " " + direction);
            }
            return " ORDER BY " + string.Join(", ", items);
        }

        private string Page()
        {
            return qpm.Limit > 0
                ? " OFFSET " + Math.Max(qpm.Offset, 0) + " ROWS FETCH NEXT " + qpm.Limit + " ROWS ONLY"
                : qpm.Offset > 0 ? " OFFSET " + qpm.Offset + " ROWS" : "";
        }
    }
}
