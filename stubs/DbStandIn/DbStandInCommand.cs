/*
 * Stand-in for a database server's command: it rewrites the few pieces of server SQL that SQLite
 * does not take (Rewrite, with the lists Rewrites and IdentityPatterns) and runs the rest on SQLite.
 * Output parameters are kept here, since Mono.Data.Sqlite has none: an identity output (Oracle's
 * "RETURNING X INTO :X") is filled from last_insert_rowid() after the INSERT.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace DbStandIn
{
    /// <summary>
    /// Command of the stand-in. CommandText stays as the caller set it; each execution rewrites it
    /// and runs it on a fresh SQLite command.
    /// </summary>
    public sealed class DbStandInCommand : DbCommand
    {
        /// <summary>
        /// Text rewrites applied in order, each a pattern and its replacement (with $1 etc.). A text
        /// left empty runs nothing.
        /// </summary>
        public static readonly List<KeyValuePair<Regex, string>> Rewrites = new List<KeyValuePair<Regex, string>>
        {
            // Oracle: session settings have no meaning here.
            Rule(@"^\s*ALTER\s+SESSION\s+.*$", string.Empty),
            // A table constraint written before the columns goes after them, where SQLite takes it.
            Rule(@"(\bCREATE\s+TABLE\s+[\w.]+\s*\()\s*(CONSTRAINT\s+\w+\s+[^(]+\([^)]*\))\s*,(.*)\)", "$1$3, $2)"),
            // Oracle NUMBER columns of a new table: with a scale they are read as decimal, without as int.
            Rule(@"(?<=\bCREATE\s+TABLE\b.*)\bNUMBER(?=\s*\(\s*\d+\s*,)", "DECIMAL"),
            Rule(@"(?<=\bCREATE\s+TABLE\b.*)\bNUMBER\b", "INT"),
            // Oracle: "... AND ROWNUM=1" limits the result to one row.
            Rule(@"\s+AND\s+ROWNUM\s*=\s*1\b(.*)$", "$1 LIMIT 1"),
            // SQL Server: N'...' literals (string literals are skipped whole, so an N inside one stays).
            Rule(@"('(?:[^']|'')*')|(?<![\w'])N(?=')", "$1"),
            // SQL Server: table hints.
            Rule(@"\s*(?:\bWITH\s*)?\(\s*NOLOCK\s*\)", string.Empty),
            // SQL Server: database..table is the attached database's table.
            Rule(@"\b([A-Za-z_]\w*)\.\.(?=[A-Za-z_\[])", "$1."),
            // SQL Server paging: OFFSET n ROWS [FETCH NEXT m ROWS ONLY], and SELECT TOP n of one statement.
            Rule(@"\bOFFSET\s+(\d+)\s+ROWS?\s+FETCH\s+(?:NEXT|FIRST)\s+(\d+)\s+ROWS?\s+ONLY\b", "LIMIT $2 OFFSET $1"),
            Rule(@"\bOFFSET\s+(\d+)\s+ROWS?\b", "LIMIT -1 OFFSET $1"),
            Rule(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s+([^;]*?)\s*;?\s*$", "$1$3 LIMIT $2")
        };

        /// <summary>
        /// Tails that ask for the new identity; the group "name" names the output parameter. The
        /// tail is cut off and the parameter gets last_insert_rowid() after the statement.
        /// </summary>
        public static readonly List<Regex> IdentityPatterns = new List<Regex>
        {
            new Regex(@"\s+RETURNING\s+\w+\s+INTO\s+[:@](?<name>\w+)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline)
        };

        private readonly DbStandInParameterCollection _parameters = new DbStandInParameterCollection();

        public static KeyValuePair<Regex, string> Rule(string pattern, string replacement)
        {
            return new KeyValuePair<Regex, string>(new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline), replacement);
        }

        /// <summary>
        /// The text as SQLite gets it.
        /// </summary>
        public static string Rewrite(string sql)
        {
            foreach (var rule in Rewrites)
                sql = rule.Key.Replace(sql, rule.Value);
            return sql;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new DbStandInParameter();
        }

        public override int ExecuteNonQuery()
        {
            string identity;
            SqliteCommand cmd = Build(out identity);
            if (cmd == null)
                return 0;
            int rows = cmd.ExecuteNonQuery();
            if (identity != null)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT last_insert_rowid()";
                _parameters[identity].Value = cmd.ExecuteScalar();
            }
            return rows;
        }

        public override object ExecuteScalar()
        {
            string identity;
            SqliteCommand cmd = Build(out identity);
            return cmd == null ? null : cmd.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            string identity;
            SqliteCommand cmd = Build(out identity);
            if (cmd == null)
                throw new InvalidOperationException("Nothing to run: " + CommandText);
            return new DbStandInDataReader(cmd.ExecuteReader(behavior));
        }

        private SqliteCommand Build(out string identity)
        {
            var connection = (DbStandInConnection)Connection;
            string sql = Rewrite(CommandText ?? string.Empty);
            identity = null;
            foreach (Regex pattern in IdentityPatterns)
            {
                Match m = pattern.Match(sql);
                if (m.Success)
                {
                    identity = m.Groups["name"].Value;
                    sql = sql.Substring(0, m.Index);
                    break;
                }
            }
            if (sql.Trim().Length == 0)
                return null;

            var cmd = new SqliteCommand(sql, connection.Inner);
            var transaction = Transaction as DbStandInTransaction;
            if (transaction != null)
                cmd.Transaction = transaction.Inner;
            foreach (DbStandInParameter p in _parameters)
            {
                if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.ReturnValue)
                    continue;
                var sp = new SqliteParameter(DbStandInParameter.BareName(p.ParameterName), p.DbType);
                sp.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(sp);
            }
            return cmd;
        }
    }
}
