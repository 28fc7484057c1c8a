/*
 * Stand-in for a database server connection: one SQLite file as the main database, with the other
 * databases the SQL names (e.g. DORLEVEL, a company database) attached under their names. On open it
 * also makes the catalogue views the SQL reads (ALL_TABLES, ALL_TAB_COLUMNS) over every attached
 * database; OnOpen lists these steps, so more views can be added there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Mono.Data.Sqlite;

namespace DbStandIn
{
    /// <summary>
    /// Connection of the stand-in. Connection string keys: Data Source (main database file) and
    /// Attach (NAME:file pairs separated by '|'); the other keys go to SQLite as they are.
    /// </summary>
    public sealed class DbStandInConnection : DbConnection
    {
        /// <summary>
        /// SQL run on every open, after the attaches. {0} is replaced by a UNION ALL of
        /// "SELECT name, '&lt;schema&gt;' AS schema FROM &lt;schema&gt;.sqlite_master WHERE type IN ('table','view')"
        /// over the main database (schema "main") and each attached one.
        /// </summary>
        public static readonly List<string> OnOpen = new List<string>
        {
            "CREATE TEMP VIEW IF NOT EXISTS ALL_TABLES AS SELECT UPPER(name) AS TABLE_NAME, schema AS OWNER FROM ({0})",
            "CREATE TEMP VIEW IF NOT EXISTS ALL_TAB_COLUMNS AS SELECT UPPER(t.name) AS TABLE_NAME, UPPER(c.name) AS COLUMN_NAME, " +
                "UPPER(c.type) AS DATA_TYPE, NULL AS DATA_PRECISION, t.schema AS OWNER FROM ({0}) t, pragma_table_info(t.name, t.schema) c"
        };

        private readonly SqliteConnection _inner = new SqliteConnection();
        private string _connectionString = string.Empty;
        private readonly List<KeyValuePair<string, string>> _attach = new List<KeyValuePair<string, string>>();

        static DbStandInConnection()
        {
            SqliteFunction.RegisterFunction(typeof(ToCharFunction));
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? string.Empty;
                _attach.Clear();
                var builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                if (builder.ContainsKey("Attach"))
                {
                    foreach (string pair in builder["Attach"].ToString().Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int colon = pair.IndexOf(':');
                        _attach.Add(new KeyValuePair<string, string>(pair.Substring(0, colon).Trim(), pair.Substring(colon + 1).Trim()));
                    }
                    builder.Remove("Attach");
                }
                _inner.ConnectionString = builder.ConnectionString;
            }
        }

        public override string Database
        {
            get { return "main"; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("ChangeDatabase");
        }

        public override void Open()
        {
            _inner.Open();
            using (SqliteCommand cmd = _inner.CreateCommand())
            {
                foreach (var item in _attach)
                {
                    cmd.CommandText = string.Format("ATTACH DATABASE '{0}' AS {1}", item.Value.Replace("'", "''"), item.Key);
                    cmd.ExecuteNonQuery();
                }
                string tables = string.Join(" UNION ALL ", new[] { "main" }.Concat(_attach.Select(a => a.Key))
                    .Select(s => string.Format("SELECT name, '{0}' AS schema FROM {0}.sqlite_master WHERE type IN ('table','view')", s)));
                foreach (string sql in OnOpen)
                {
                    cmd.CommandText = string.Format(sql, tables);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public override void Close()
        {
            _inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new DbStandInTransaction(this, _inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new DbStandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Oracle's one-argument TO_CHAR: the value as text, NULL as ''.
        /// </summary>
        [SqliteFunction(Name = "TO_CHAR", Arguments = 1, FuncType = FunctionType.Scalar)]
        private sealed class ToCharFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] == null || args[0] is DBNull ? string.Empty : Convert.ToString(args[0], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Transaction of the stand-in; it keeps the stand-in connection as its Connection.
    /// </summary>
    public sealed class DbStandInTransaction : DbTransaction
    {
        private readonly DbStandInConnection _connection;

        internal DbStandInTransaction(DbStandInConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        internal SqliteTransaction Inner { get; private set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
