using System;
using System.Data;
using System.Data.Common;
using NetOpenX.Rest.Core.Data;

namespace NetOpenX.Rest.Core.DB
{
    /// <summary>
    /// A read connection to the company's database over the ADO.NET provider the service's settings name.
    /// </summary>
    public class Conn : IDisposable
    {
        private readonly DbConnection connection;

        public Conn(DbSettings settings)
        {
            connection = settings.Factory.CreateConnection();
            connection.ConnectionString = settings.ConnectionString;
            connection.Open();
        }

        /// <summary>Runs a batch; each result set becomes a table, in order.</summary>
        public DataSet ReadDataAsDS(string sql)
        {
            var ds = new DataSet();
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    do
                    {
                        var dt = new DataTable("Table" + (ds.Tables.Count == 0 ? "" : ds.Tables.Count.ToString()));
                        dt.Load(rdr);
                        ds.Tables.Add(dt);
                    }
                    while (!rdr.IsClosed);
                }
            }
            return ds;
        }

        /// <summary>Runs a statement and gives its (first) result set.</summary>
        public DataTable ReadDataAsDT(string sql)
        {
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    var dt = new DataTable();
                    dt.Load(rdr);
                    return dt;
                }
            }
        }

        public void Dispose()
        {
            connection.Dispose();
        }
    }
}
