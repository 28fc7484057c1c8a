/*
 * Stand-in for the database server (SQL Server / Oracle) that the programs talk to through ADO.NET.
 * It hands every command on to SQLite through Mono.Data.Sqlite. A program registers it in its .config
 * under a provider invariant name (Mono lets a .config register "Oracle.DataAccess.Client"):
 *
 *   <system.data><DbProviderFactories>
 *     <add name="DbStandIn" invariant="Oracle.DataAccess.Client" description="SQLite stand-in"
 *          type="DbStandIn.DbStandInFactory, DbStandIn" />
 *   </DbProviderFactories></system.data>
 *
 * Connection string: "Data Source=/x/main.db;Attach=DORLEVEL:/x/dorlevel.db|CO:/x/co.db".
 */
using System.Data.Common;

namespace DbStandIn
{
    /// <summary>
    /// Provider factory of the stand-in; DbProviderFactories finds it through Instance.
    /// </summary>
    public sealed class DbStandInFactory : DbProviderFactory
    {
        public static readonly DbStandInFactory Instance = new DbStandInFactory();

        public override DbConnection CreateConnection()
        {
            return new DbStandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new DbStandInCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new DbStandInParameter();
        }
    }
}
