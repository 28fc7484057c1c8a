/*
 * Reads the DbTable, DbField and DbIgnore attributes of a model class once per type and caches the
 * result, so QueryManager can build SQL from a table name, key columns, a default sort and a
 * column-to-property map. Instances come only from Of, because the constructor is private. Column
 * turns a field name from a request into a declared column name and throws for any name that is
 * not a column.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NetOpenX.Rest.Core.Attributes;

namespace NetOpenX.Rest.Core.AttributeClasses
{
    /// <summary>
    /// The SQL metadata of a model class, read from its attributes: table, key columns, default sort and the
    /// columns (every public property of a plain type that is not marked DbIgnore).
    /// </summary>
    public class TableMeta
    {
        /// <summary>
        /// One TableMeta per type. Under concurrent first use, GetOrAdd may run the constructor
        /// more than once, but only one instance is kept.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, TableMeta> Cache = new ConcurrentDictionary<Type, TableMeta>();

        private TableMeta(Type type)
        {
            DbTableAttribute table = type.GetCustomAttribute<DbTableAttribute>();
            if (table == null)
            {
                throw new InvalidOperationException(type.Name + " için tablo tanımı yok.");
            }
            Table = table.Name;
            // For example, a key of "KOD, SIRA" gives ["KOD", "SIRA"]. This order must match the
            // order of the ';'-separated parts of an id in GenerateSingleQuery.
            Keys = table.Key.Split(',').Select(k => k.Trim()).ToArray();
            // With no Sort given, the keys are the default sort, e.g. "KOD, SIRA".
            Sort = table.Sort ?? string.Join(", ", Keys);
            Columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers and non-plain properties, such as lists and nested classes, are never
                // columns.
                if (p.GetIndexParameters().Length == 0 && IsPlain(p.PropertyType) && p.GetCustomAttribute<DbIgnoreAttribute>() == null)
                {
                    // The map ignores case, so when two properties name the same column, the later
                    // one replaces the earlier.
                    Columns[p.GetCustomAttribute<DbFieldAttribute>()?.Name ?? p.Name] = p;
                }
            }
        }

        public string Table { get; }

        public string[] Keys { get; }

        public string Sort { get; }

        /// <summary>Column name to property.</summary>
        public Dictionary<string, PropertyInfo> Columns { get; }

        public static TableMeta Of(Type type)
        {
            return Cache.GetOrAdd(type, t => new TableMeta(t));
        }

        /// <summary>The column a field name of a request means (column or property name, any case).</summary>
        public string Column(string field)
        {
            string name = field.Trim();
            if (Columns.ContainsKey(name))
            {
                // Returns the column as declared, e.g. "kod" gives "KOD", so the SQL always uses
                // the declared spelling.
                return Columns.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            }
            // Falls back to property names. For example, property StokKodu with
            // DbField("STOK_KODU") turns "stokkodu" into "STOK_KODU". A default KeyValuePair has a
            // null Key.
            KeyValuePair<string, PropertyInfo> byProperty = Columns.FirstOrDefault(c => string.Equals(c.Value.Name, name, StringComparison.OrdinalIgnoreCase));
            if (byProperty.Key == null)
            {
                throw new ArgumentException("Bilinmeyen alan: " + name);
            }
            return byProperty.Key;
        }

        public static bool IsPlain(Type t)
        {
            // A nullable type counts as plain when its underlying type is, e.g. int? is judged as
            // int.
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            return u.IsPrimitive || u.IsEnum || u == typeof(string) || u == typeof(decimal) || u == typeof(DateTime) || u == typeof(Guid);
        }
    }
}
