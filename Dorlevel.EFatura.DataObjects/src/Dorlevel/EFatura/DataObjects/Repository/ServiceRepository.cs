/*
 * Keeps one process-wide database setup in static fields and builds every connection and query
 * here on it. Configure must run first: it picks the ADO.NET provider factory from the
 * ProviderType, stores connection string and schema, and for SQL Server reads collation and
 * version once into the flags IsTurkishCollation and IsSql2005 report. Each query method opens its
 * own connection, adds named parameters, passes the command through FixCommand to adapt
 * placeholders and parameter syntax to SQL Server or Oracle, and logs rather than rethrows
 * failures. Per instance, AddExternalSql queues statements that ExecuteExternalSqls later runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using Dorlevel.EFatura.DataObjects.Entity;


namespace Dorlevel.EFatura.DataObjects.Repository
{
	/// <summary>
	/// Database provider agnostic DataAccess
	/// </summary>
    [ComVisible(false)]
	public class ServiceRepository
	{
		/// <summary>
		/// Set by Configure; CreateConnection reports a missing setup through its connection string
		/// check, while CreateDataAdapter and CreateCommandBuilder dereference this field directly.
		/// </summary>
		private static DbProviderFactory _providerFactory;
		private static string _connectionString;
		private static string _schema;
		private static bool _isTurkishCollation;
		private static bool _isSql2005;
		/// <summary>
		/// Becomes true only after SetCollation reads the collation without error, so a failed
		/// attempt is retried by the next Configure call and a successful one is never repeated for
		/// the life of the process.
		/// </summary>
		private static bool _isCoallationSet;
        private static ProviderType _providerType;

		/// <summary>
		/// Per instance, unlike the static setup; created on the first AddExternalSql and emptied
		/// after ExecuteExternalSqls runs it.
		/// </summary>
		private List<EfExternalSql> _sqlList;


		#region Properties

        /// <summary>
        /// Test mode
        /// </summary>
        public static bool Test
        {
            get;
            set;
        }

		/// <summary>
		/// Connection string to connect database
		/// </summary>
		public static string ConnectionString
		{
			get { return _connectionString; }
		}

		/// <summary>
		/// Database schema owner
		/// </summary>
		public static string Schema
		{
            get { return _schema; }
		}

        /// <summary>
        /// Get provider type
        /// </summary>
        /// <returns>provider type</returns>
        public static ProviderType GetProviderType()
        {
            return _providerType;
        }

		/// <summary>
		/// Database collation TURKISH_?
		/// </summary>
		/// <returns></returns>
		public static bool IsTurkishCollation()
		{
			return _isTurkishCollation;
		}

		/// <summary>
		/// Database version
		/// </summary>
		/// <returns></returns>
        public static bool IsSql2005()
        {
            return _isSql2005;
        }

		#endregion


		#region Database Access Methods

		private static DbCommand CreateCommand()
		{
			return _providerFactory.CreateCommand();
		}

        /// <summary>
        /// Reads collation_name and Version from the GetCollation query for the named database; if
        /// several rows come back the last one wins. On any failure both strings stay empty, so the
        /// flag computation after the finally block sets both IsTurkishCollation and IsSql2005 to
        /// false.
        /// </summary>
        private static void SetCollation(string databasename)
		{
			DbConnection conn = null;
			string coll = string.Empty;
			string serversql = string.Empty;
			try
			{
				if ((conn = CreateConnection()) != null)
				{
					conn.Open();

					DbCommand cmd = conn.CreateCommand();
					cmd.CommandText = SqlStrings.GetCollation;


					DbParameter prmSql = cmd.CreateParameter();
					prmSql.ParameterName = "DATABASENAME";
					prmSql.DbType = DbType.String;
					prmSql.Value = databasename;

					cmd.Parameters.Add(prmSql);
					FixCommand(cmd);
					// CloseConnection makes reader.Close also close the connection, which is why
					// the finally block checks the state before closing.
					DbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
					while (reader.Read())
					{
						coll = reader["collation_name"] != DBNull.Value ? reader["collation_name"].ToString().ConvertToTurkish() : string.Empty;
						serversql = reader["Version"] != DBNull.Value ? reader["Version"].ToString().ConvertToTurkish() : string.Empty;
					}
					reader.Close();
					_isCoallationSet = true;
				}
			}
			catch (Exception ex)
			{
				// Logging only happens while the connection is still open, so an error thrown by
				// Open, or after the reader has closed the connection, is dropped without a log
				// entry.
				if (conn != null && conn.State == ConnectionState.Open)
				{
					EFaturaRepository.InsertLog(string.Format("Error on SetCollation:{0}", ex));
				}
			}
			finally
			{
				if (conn != null && conn.State == ConnectionState.Open)
				{
					conn.Close();
				}
			}

			// Substring tests: a collation such as Turkish_CI_AS matches regardless of case, and
			// any version text containing 2005 sets the SQL 2005 flag.
			_isTurkishCollation = coll.IndexOf("TURKISH", StringComparison.InvariantCultureIgnoreCase) != -1;
			_isSql2005 = serversql.IndexOf("2005", StringComparison.InvariantCultureIgnoreCase) != -1;
		}

		/// <summary>
		/// Fix command
		/// </summary>
		/// <param name="command"></param>
        [ComVisible(false)]
		public static void FixCommand(IDbCommand command, bool dorlevelDb = false)
		{
            // Every command passed here gets a 600-second timeout, overriding the provider
            // default.
            command.CommandTimeout = 600;

            // Only the first output parameter is used, to append the statement that returns the
            // generated key; any further output parameters are left as they are.
            IEnumerable<DbParameter> parameters = command.Parameters.Cast<DbParameter>().Where(t => t.Direction == ParameterDirection.Output);

            DbParameter prm = null;

            StringBuilder sb = new StringBuilder();

            if (parameters.Any())
            {
                prm = parameters.First();
            }

            if (command is System.Data.SqlClient.SqlCommand)
            {
                // CommandText must carry a {0} placeholder where a table prefix goes, and any
                // literal braces must be doubled, since string.Format runs on it; for SQL Server
                // the prefix is empty unless the second argument asks for the two-dot database
                // prefix.
                command.CommandText = string.Format(command.CommandText, dorlevelDb ? "DORLEVEL.." : string.Empty);
                if (prm != null)
                {
                        sb.Append(command.CommandText);
                        // For an output parameter named ID, an INSERT becomes INSERT ... SET
                        // @ID=SCOPE_IDENTITY(), so the parameter receives the identity value
                        // generated in the same scope.
                        sb.Append(string.Format(" SET @{0}=SCOPE_IDENTITY()", prm.ParameterName));
                        command.CommandText = sb.ToString();
                }
                foreach (IDbDataParameter item in command.Parameters)
                {
                    // Only non-DBNull input strings go through ConvertFromTurkish; output
                    // parameters and DBNull values pass through unchanged.
                    if (item.DbType == DbType.String && item.Value != DBNull.Value && item.Direction == ParameterDirection.Input)
                    {
                        item.Value = item.Value.ToString().ConvertFromTurkish();
                        GC.Collect();
                    }
                }
            }
            else
            {
                // BindByName is set by reflection when the command type has it, so Oracle
                // parameters bind by name instead of by their position in the collection.
                PropertyInfo propBindByName = command.GetType().GetProperty("BindByName");
                if (propBindByName != null)
                {
                    propBindByName.SetValue(command, true, null);
                }
                // With schema ABC, SELECT * FROM {0}TBLX WHERE A=@A becomes SELECT * FROM ABC.TBLX
                // WHERE A=:A after this line and the next, with parameter names rewritten to
                // match.
                command.CommandText = string.Format(command.CommandText, dorlevelDb ? "DORLEVEL." : Schema + ".");
                command.CommandText = command.CommandText.Replace("@", ":");
                foreach (IDbDataParameter item in command.Parameters)
                {
                    item.ParameterName = item.ParameterName.Replace("@", ":");
                    // Only when BindByName was absent, the XMLVERI parameter has its OracleType
                    // property set by reflection to the fixed value shown.
                    if ((item.ParameterName.Equals("XMLVERI", StringComparison.InvariantCultureIgnoreCase)) && propBindByName == null)
                    {

                        PropertyInfo propOracleType = item.GetType().GetProperty("OracleType");
                        if (propOracleType != null)
                        {
                            propOracleType.SetValue(item, 4, null);
                        }
                    }
                }

                if (prm != null)
                {
                        sb.Append(command.CommandText);
                        // Oracle returns the generated value through RETURNING ... INTO, bound to
                        // the same output parameter name, in place of SCOPE_IDENTITY.
                        sb.Append(string.Format(" RETURNING {0} INTO :{0}", prm.ParameterName));
                        command.CommandText = sb.ToString();
                }
            }
		}

		#endregion


		#region External SQL 

		/// <summary>
		/// Add external sql in order to execute
		/// </summary>
		/// <param name="sql"></param>
		public void AddExternalSql(EfExternalSql sql)
		{
			if (_sqlList == null)
				_sqlList = new List<EfExternalSql>();

			_sqlList.Add(sql);
		}

		/// <summary>
		/// Execute external sql
		/// </summary>
		/// <param name="cmd"></param>
		/// <param name="tableObj"></param>
        [ComVisible(false)]
		public void ExecuteExternalSqls(DbCommand cmd, object tableObj)
		{
			// An empty or never-created list does nothing, leaving cmd and its parameters
			// untouched.
			if (_sqlList != null && _sqlList.Count > 0)
			{
				// The caller's parameters are cleared because the queued statements carry their
				// values inline rather than as bound parameters.
				cmd.Parameters.Clear();
				if (!(cmd is System.Data.SqlClient.SqlCommand))
				{
					// Outside SQL Server the session schema is switched first, so unqualified
					// table names in the queued statements resolve in Schema.
					cmd.CommandText = string.Format("ALTER SESSION SET CURRENT_SCHEMA={0}", Schema);
					cmd.ExecuteNonQuery();
				}

				foreach (EfExternalSql sql in _sqlList)
				{
					cmd.CommandText = sql.SqlText;
					if (sql.ParameterList != null && sql.ParameterList.Count > 0)
					{
						foreach (EfSqlParameter prm in sql.ParameterList)
						{
							// Each ParameterPropertyName must name a public property of tableObj;
							// its value is converted to text (null gives an empty string), single
							// quotes are doubled, and every occurrence of ParameterName in the
							// statement is replaced, so A'B is inserted as A''B.
							var value = tableObj.GetType().GetProperty(prm.ParameterPropertyName).GetValue(tableObj, null);
							cmd.CommandText = cmd.CommandText.Replace(prm.ParameterName, Convert.ToString(value).Replace("'", "''"));
						}
					}
					cmd.ExecuteNonQuery();
				}
				// Clearing after the loop means the same statements never run twice, but an
				// exception midway leaves the whole list queued, including statements already
				// executed.
				_sqlList.Clear();
			}
		}

		#endregion

		#region Database

		/// <summary>
		/// Create db connection
		/// </summary>
		/// <returns></returns>
        [ComVisible(false)]
		public static DbConnection CreateConnection()
		{
			// This check also catches calls made before Configure, since the static connection
			// string is still null then.
			if (string.IsNullOrEmpty(ConnectionString))
				throw new Exception("ConnectionString is not configured");

			DbConnection conn = _providerFactory.CreateConnection();
			if (conn == null)
				return null;
			conn.ConnectionString = ConnectionString;
			return conn;
		}

		/// <summary>
		/// Create db data adapter
		/// </summary>
		/// <returns></returns>
        [ComVisible(false)]
		public static DbDataAdapter CreateDataAdapter()
		{
			return _providerFactory.CreateDataAdapter();
		}

		/// <summary>
		/// Create db command builder
		/// </summary>
		/// <returns></returns>
        [ComVisible(false)]
		public static DbCommandBuilder CreateCommandBuilder()
		{
			return _providerFactory.CreateCommandBuilder();
		}

		/// <summary>
		/// Configure repository
		/// </summary>
		/// <param name="connectionString"></param>
		/// <param name="schema"></param>
		/// <param name="providerType"></param>
        [ComVisible(false)]
		public static void Configure(string connectionString, string schema, ProviderType providerType)
		{
			if (string.IsNullOrEmpty(connectionString))
				throw new Exception("ConnectionString is not configured");

			_providerType = providerType;
			string _provider = string.Empty;

			// Each supported ProviderType maps to its ADO.NET invariant name; any other value
			// leaves the name empty for GetFactory.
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
			// A null schema is stored as empty, so Schema never returns null.
			_schema = string.IsNullOrEmpty(schema) ? string.Empty : schema;
			_connectionString = connectionString;
            
            // Oracle providers stop here; collation and version detection runs only for SQL
            // Server.
            if (_providerType != ProviderType.SystemDataSqlClient)
                return ;


            if (!_isCoallationSet)
            {
                

                // The connection string builder matches keys case-insensitively, so Initial
                // Catalog is found however it is cased; a string naming the database under another
                // keyword falls back to Schema.
                DbConnectionStringBuilder csBuilder =
                    new DbConnectionStringBuilder();
                csBuilder.ConnectionString = connectionString;

                DbConnectionStringBuilder builder = csBuilder;
                SetCollation(builder.ContainsKey("initial catalog") ? builder["initial catalog"].ToString() : Schema);
                
            }
		}

		#endregion


		#region Repository Specific

		/// <summary>
		/// Insert log
		/// </summary>
		/// <param name="logMessage"></param>
		public static void InsertLog(string logMessage)
		{
			// Uses its own connection and ReadCommitted transaction, so the log entry commits
			// independently of any other work in progress.
			using (DbConnection conn = ServiceRepository.CreateConnection())
			{
				conn.Open();
				using (DbTransaction transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					DbCommand cmd = conn.CreateCommand();
					cmd.Transaction = transaction;

					try
					{
						cmd.CommandText = SqlStrings.InsertEFaturaLog;

						DbParameter prmLog = cmd.CreateParameter();
						prmLog.ParameterName = "INFOLOG";
						prmLog.DbType = DbType.String;
						prmLog.Value = logMessage;
						cmd.Parameters.Add(prmLog);

						DbParameter prmDate = cmd.CreateParameter();
						prmDate.ParameterName = "TARIH";
						prmDate.DbType = DbType.DateTime;
						prmDate.Value = DateTime.Now;
						cmd.Parameters.Add(prmDate);

						ServiceRepository.FixCommand(cmd);
						cmd.ExecuteNonQuery();
						transaction.Commit();
					}
					catch (Exception)
					{
						transaction.Rollback();
					}
					finally
					{
						if (conn.State == ConnectionState.Open)
						{
							conn.Close();
						}
					}
				}
			}
		}


        /// <summary>
        /// Returns the key and envelope id pairs the GetToBeQueriedEnvelopes query selects, passing
        /// nine days before now as QDATE. On failure it returns the rows read so far, possibly
        /// none, rather than throwing.
        /// </summary>
        public static List<TBLEFATZARF> GetToBeQueriedEnvelopes()
        {
            DbConnection conn = null;
            List<TBLEFATZARF> envelopes = new List<TBLEFATZARF>();
            try
            {
                if ((conn = ServiceRepository.CreateConnection()) != null)
                {
                    conn.Open();

                    DbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetToBeQueriedEnvelopes;

                    DbParameter prmDate = cmd.CreateParameter();
                    prmDate.ParameterName = "QDATE";
                    prmDate.DbType = DbType.DateTime;
                    prmDate.Value = DateTime.Now.AddDays(-9);
                    cmd.Parameters.Add(prmDate);

                    ServiceRepository.FixCommand(cmd);
                    DbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        TBLEFATZARF env = new TBLEFATZARF
                        {
                            INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]),
                            ZARFID = reader["ZARFID"].ToString()
                        };
                        envelopes.Add(env);
                    }
                    reader.Close();
                }
                return envelopes;
            }
            catch (Exception ex)
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetToBeQueriedEnvelopes:{0}", ex));
                }
            }
            finally
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return envelopes;
        }

        /// <summary>
        /// Writes status, description and update time for one envelope key through the
        /// UpdateZarfForInternalService statement; errors are logged when the connection is still
        /// open and never rethrown.
        /// </summary>
        public static void UpdateZarfDurum(int inckeyno, int responseCode, string desc, DateTime date)
        {
            DbConnection conn = null;
            try
            {
                if ((conn = ServiceRepository.CreateConnection()) != null)
                {
                    conn.Open();
                    DbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateZarfForInternalService;

                    DbParameter prmInc = cmd.CreateParameter();
                    prmInc.ParameterName = "INCKEYNO";
                    prmInc.DbType = DbType.Int32;
                    prmInc.Value = inckeyno;
                    cmd.Parameters.Add(prmInc);

                    DbParameter prmDurum = cmd.CreateParameter();
                    prmDurum.ParameterName = "DURUM";
                    prmDurum.DbType = DbType.Int16;
                    prmDurum.Value = responseCode;
                    cmd.Parameters.Add(prmDurum);

                    DbParameter prmAciklama = cmd.CreateParameter();
                    prmAciklama.ParameterName = "ACIKLAMA";
                    prmAciklama.DbType = DbType.String;
                    prmAciklama.Value = desc;
                    cmd.Parameters.Add(prmAciklama);

                    DbParameter prmGunDate = cmd.CreateParameter();
                    prmGunDate.ParameterName = "GUNCELLEMETARIHI";
                    prmGunDate.DbType = DbType.DateTime;
                    // DateTime.MinValue acts as the no-date marker and is stored as database NULL.
                    if (date == DateTime.MinValue)
                        prmGunDate.Value = DBNull.Value;
                    else
                    {
                        prmGunDate.Value = date;
                    }
                    cmd.Parameters.Add(prmGunDate);

                    ServiceRepository.FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on UpdateZarfDurum:{0}", ex));
                }
            }
            finally
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

        }


        /// <summary>
        /// Collects INCKEYNO values from the GetEnvelopesNotHaveSystemResponse query with DATE set
        /// six hours before now; like the other readers it returns a partial or empty list on
        /// failure.
        /// </summary>
        public static List<int> GetEnvelopesNotHaveSystemResponse()
        {
            List<int> envelopeKeyList = new List<int>();
            DbConnection conn = null;
            try
            {
                if ((conn = ServiceRepository.CreateConnection()) != null)
                {
                    conn.Open();
                    DbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopesNotHaveSystemResponse;

                    DbParameter prmDate = cmd.CreateParameter();
                    prmDate.DbType = DbType.DateTime;
                    prmDate.ParameterName = "DATE";
                    prmDate.Value = DateTime.Now.AddHours(-6);
                    cmd.Parameters.Add(prmDate);

                    ServiceRepository.FixCommand(cmd);
                    DbDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        envelopeKeyList.Add(Convert.ToInt32(reader["INCKEYNO"]));
                    }

                    reader.Close();

                }
                return envelopeKeyList;
            }
            catch (Exception ex)
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopesNotHaveSystemResponse:{0}", ex));
                }
            }
            finally
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return envelopeKeyList;
        }

		#endregion



	}
}
