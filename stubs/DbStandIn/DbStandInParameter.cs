/*
 * Stand-in for a database server's command parameters. They are kept here, whatever their
 * direction, and copied into SQLite parameters when the command runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace DbStandIn
{
    /// <summary>
    /// Parameter of the stand-in.
    /// </summary>
    public sealed class DbStandInParameter : DbParameter
    {
        private DbType _dbType = DbType.String;

        public DbStandInParameter()
        {
            Direction = ParameterDirection.Input;
        }

        /// <summary>
        /// The name without a leading ':' or '@'.
        /// </summary>
        public static string BareName(string name)
        {
            return (name ?? string.Empty).TrimStart(':', '@');
        }

        public override DbType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        public override ParameterDirection Direction { get; set; }

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        /// <summary>
        /// Starts as 0, which is no DataRowVersion member, unlike SqlParameter, whose SourceVersion
        /// starts as Current.
        /// </summary>
        public override DataRowVersion SourceVersion { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            _dbType = DbType.String;
        }
    }

    /// <summary>
    /// Parameter list of the stand-in; names match case-insensitively, with or without ':' or '@'.
    /// </summary>
    public sealed class DbStandInParameterCollection : DbParameterCollection
    {
        private readonly List<DbStandInParameter> _items = new List<DbStandInParameter>();

        public override int Count
        {
            get { return _items.Count; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        public override int Add(object value)
        {
            // A null casts without error and is added here, where SqlParameterCollection.Add
            // throws ArgumentNullException.
            _items.Add((DbStandInParameter)value);
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear()
        {
            _items.Clear();
        }

        public override bool Contains(object value)
        {
            return _items.Contains(value as DbStandInParameter);
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) >= 0;
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return _items.IndexOf(value as DbStandInParameter);
        }

        public override int IndexOf(string parameterName)
        {
            string name = DbStandInParameter.BareName(parameterName);
            return _items.FindIndex(p => string.Equals(DbStandInParameter.BareName(p.ParameterName), name, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value)
        {
            _items.Insert(index, (DbStandInParameter)value);
        }

        public override void Remove(object value)
        {
            _items.Remove(value as DbStandInParameter);
        }

        public override void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            // A name not in the list gives index -1 and so ArgumentOutOfRangeException from List,
            // unlike SqlParameterCollection, which throws IndexOutOfRangeException.
            RemoveAt(IndexOf(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
                throw new IndexOutOfRangeException(parameterName);
            return _items[index];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _items[index] = (DbStandInParameter)value;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // As with RemoveAt, an unknown name sends -1 to the list indexer, which throws
            // ArgumentOutOfRangeException rather than IndexOutOfRangeException.
            SetParameter(IndexOf(parameterName), value);
        }
    }
}
