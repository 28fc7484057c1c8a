/*
 * Holds one instance's own provider factory, connection string and schema, configured the same way
 * as the shared ServiceRepository but without collation detection, and uses them to build
 * connections and check that a database is reachable. Configure must be called before
 * CreateConnection, CreateDataAdapter, CreateCommandBuilder or TestConnection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using Dorlevel.EFatura.DataObjects.Entity;

namespace Dorlevel.EFatura.DataObjects.Repository
{
	/// <summary>
	/// Database provider agnostic DataAccess
	/// </summary>
    [ComVisible(false)]
	public class TestRepository
	{
		private DbProviderFactory _providerFactory;
		private string _connectionString;
		private string _schema;
		private ProviderType _providerType;

        public ProviderType GetProviderType()
        {
            return _providerType;
        }

		#region Database Access Methods
		private DbCommand CreateCommand()
		{
			return _providerFactory.CreateCommand();
		}
		#endregion

		#region Database

		/// <summary>
		/// Configure repository
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="schema"></param>
		/// <param name="providerType"></param>
        [ComVisible(false)]
		public void Configure(string connectionString, string schema, ProviderType providerType)
		{
			// Throws before touching any field, so a failed call leaves an earlier configuration
			// in place.
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("ConnectionString is not configured");

			_providerType = providerType;
			string _provider = string.Empty;

			switch (providerType)
			{
				case ProviderType.SystemDataSqlClient:
					_provider = "System.Data.SqlClient";
					break;
				case ProviderType.SystemDataOracleClient:
					_provider = "System.Data.OracleClient";
					break;
				case ProviderType.OracleDataAccessClient:
					_provider = "Oracle.DataAccess.Client";
					break;
				default:
					break;
			}
			_providerFactory = DbProviderFactories.GetFactory(_provider); 
			// A null schema is stored as empty.
			_schema = string.IsNullOrEmpty(schema) ? string.Empty : schema;
			_connectionString = connectionString;
            
		}

		/// <summary>
		/// Create db connection
		/// </summary>
		/// <returns></returns>
		public DbConnection CreateConnection()
		{
			// Before Configure the field is null, so this exception is what an unconfigured
			// instance reports.
			if (string.IsNullOrEmpty(_connectionString))
				throw new Exception("ConnectionString is not configured");

			DbConnection conn = _providerFactory.CreateConnection();
			if (conn == null)
				return null;
			conn.ConnectionString = _connectionString;
			return conn;
		}

		/// <summary>
		/// Create db data adapter
		/// </summary>
		/// <returns></returns>
		public DbDataAdapter CreateDataAdapter()
		{
			return _providerFactory.CreateDataAdapter();
		}

		/// <summary>
		/// Create db command builder
		/// </summary>
		/// <returns></returns>
		public DbCommandBuilder CreateCommandBuilder()
		{
			return _providerFactory.CreateCommandBuilder();
		}

        /// <summary>
        /// Test db connection
        /// </summary>
        public void TestConnection()
        {
            // An exception from Open reaches the caller, which is how a failed test is reported;
            // the finally block only closes a connection that actually opened.
            DbConnection con = CreateConnection();
            try
            {
                con.Open();
            }
            finally
            {
                if (con.State == ConnectionState.Open)
                    con.Close();
            }
        }
		#endregion
	}
}
