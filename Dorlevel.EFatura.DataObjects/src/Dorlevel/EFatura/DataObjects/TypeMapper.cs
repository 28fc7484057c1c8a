/*
 * Maps the CLR type of an entity property to the DbType of its command parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// DbType for a property type; Nullable&lt;T&gt; maps as T, an unknown type as Object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class TypeMapper
    {
        private static readonly Dictionary<Type, DbType> Map = new Dictionary<Type, DbType>
        {
            { typeof(string), DbType.String },
            { typeof(int), DbType.Int32 },
            { typeof(short), DbType.Int16 },
            { typeof(byte), DbType.Byte },
            { typeof(long), DbType.Int64 },
            { typeof(bool), DbType.Boolean },
            { typeof(decimal), DbType.Decimal },
            { typeof(double), DbType.Double },
            { typeof(float), DbType.Single },
            { typeof(DateTime), DbType.DateTime },
            { typeof(byte[]), DbType.Binary },
            { typeof(Guid), DbType.Guid }
        };

        public static DbType GetDbType(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            DbType dbType;
            return Map.TryGetValue(t, out dbType) ? dbType : DbType.Object;
        }
    }
}
