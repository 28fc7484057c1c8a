/*
 * Stand-in for a database server's data reader: SQL Server gives COUNT(...) as an int, SQLite as a
 * 64-bit integer. This reader hands on SQLite's rows and gives every COUNT(...) column as Int32.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace DbStandIn
{
    /// <summary>
    /// Data reader of the stand-in: SQLite's reader, with COUNT(...) columns as Int32.
    /// </summary>
    public sealed class DbStandInDataReader : DbDataReader
    {
        private readonly DbDataReader _inner;

        internal DbStandInDataReader(DbDataReader inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Only the column name marks a count, so COUNT(*) AS N keeps SQLite's 64-bit value, while
        /// SQL Server types that column int whatever its alias.
        /// </summary>
        private bool IsCount(int ordinal)
        {
            return _inner.GetName(ordinal).StartsWith("COUNT(", StringComparison.OrdinalIgnoreCase);
        }

        public override object GetValue(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            return IsCount(ordinal) && !(value is DBNull) ? Convert.ToInt32(value) : value;
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++)
                values[i] = GetValue(i);
            return n;
        }

        public override Type GetFieldType(int ordinal)
        {
            return IsCount(ordinal) ? typeof(int) : _inner.GetFieldType(ordinal);
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = _inner.GetSchemaTable();
            if (schema != null && schema.Columns.Contains("DataType"))
            {
                for (int i = 0; i < schema.Rows.Count && i < FieldCount; i++)
                {
                    if (IsCount(i))
                        schema.Rows[i]["DataType"] = typeof(int);
                }
            }
            return schema;
        }

        /// <summary>
        /// Converts whatever the column holds, so a 64-bit, text or real value becomes an int here,
        /// where SqlDataReader.GetInt32 throws InvalidCastException on any column not typed int.
        /// </summary>
        public override int GetInt32(int ordinal) { return Convert.ToInt32(_inner.GetValue(ordinal)); }
        public override bool GetBoolean(int ordinal) { return _inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return _inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return _inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return _inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return _inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return _inner.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return _inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return _inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return _inner.GetInt16(ordinal); }
        /// <summary>
        /// On a COUNT column this still returns SQLite's 64-bit value, whereas
        /// SqlDataReader.GetInt64 throws InvalidCastException on an int column.
        /// </summary>
        public override long GetInt64(int ordinal) { return _inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return _inner.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return _inner.IsClosed; } }
        public override int Depth { get { return _inner.Depth; } }
        public override bool NextResult() { return _inner.NextResult(); }
        public override bool Read() { return _inner.Read(); }
        public override void Close() { _inner.Close(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this, false); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
