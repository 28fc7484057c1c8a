using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using NetOpenX.Rest.Core.AttributeClasses;
using Newtonsoft.Json.Linq;

namespace NetOpenX.Rest.Utils
{
    /// <summary>
    /// Value conversions of the model: database values to JSON, and the copies between model objects, database
    /// rows and kernel objects that the model classes' ToJson/ToCom methods make.
    /// </summary>
    public static class ModelCommon
    {
        /// <summary>A database value as JSON (null for DBNull).</summary>
        public static JToken GetValue(object value)
        {
            return value == null || value is DBNull ? JValue.CreateNull() : new JValue(value);
        }

        /// <summary>A nullable flag, false when not given.</summary>
        public static bool GetValue(bool? value)
        {
            return value ?? false;
        }

        /// <summary>Fills the model's columns from a row read with its metadata (columns not read stay null).</summary>
        public static void FromRow(object model, DataRow row)
        {
            foreach (KeyValuePair<string, PropertyInfo> c in TableMeta.Of(model.GetType()).Columns)
            {
                if (row.Table.Columns.Contains(c.Key))
                {
                    c.Value.SetValue(model, ConvertTo(row[c.Key], c.Value.PropertyType));
                }
            }
        }

        /// <summary>Fills the model's columns from the current row of a kernel record set (nothing at its end).</summary>
        public static void FromRS(object model, NetOpenX50.NetRS rs)
        {
            if (rs.EOF)
            {
                return;
            }
            Dictionary<string, PropertyInfo> columns = TableMeta.Of(model.GetType()).Columns;
            for (int i = 0; i < rs.FieldCount; i++)
            {
                NetOpenX50.NetRSField field = rs.Fields(i);
                if (columns.TryGetValue(field.FieldName, out PropertyInfo p))
                {
                    string text = field.AsString;
                    p.SetValue(model, ConvertTo(text.Length == 0 && p.PropertyType != typeof(string) ? null : text, p.PropertyType));
                }
            }
        }

        /// <summary>Copies the same-named plain properties of a kernel object into the model.</summary>
        public static void FromCom(object model, object com)
        {
            foreach (PropertyInfo p in PlainProperties(model.GetType()))
            {
                PropertyInfo source = com.GetType().GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (source != null && source.CanRead && source.GetIndexParameters().Length == 0)
                {
                    p.SetValue(model, ConvertTo(source.GetValue(com), p.PropertyType));
                }
            }
        }

        /// <summary>
        /// Copies the model's plain properties into the same-named properties of a kernel object; with
        /// onlyAssigned, only those the caller gave (not null).
        /// </summary>
        public static void ToCom(object model, object com, bool onlyAssigned)
        {
            foreach (PropertyInfo p in PlainProperties(model.GetType()))
            {
                PropertyInfo target = com.GetType().GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                object value = p.GetValue(model);
                if (target != null && target.CanWrite && (value != null || !onlyAssigned))
                {
                    target.SetValue(com, ConvertTo(value, target.PropertyType));
                }
            }
        }

        private static IEnumerable<PropertyInfo> PlainProperties(Type type)
        {
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && TableMeta.IsPlain(p.PropertyType))
                {
                    yield return p;
                }
            }
        }

        /// <summary>Converts a value to a property's type (nullable, enum, date and number aware).</summary>
        public static object ConvertTo(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                return value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, Convert.ToInt64(value));
            }
            if (value is Enum)
            {
                value = Convert.ToInt64(value);
            }
            if (target == typeof(DateTime) && value is string text)
            {
                return DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
