namespace Dorlevel.EFatura.DataObjects.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using Dorlevel.EFatura.DataObjects;

    /// <summary>
    /// Connection settings, provider and detected database traits are static, so one Configure call
    /// serves every repository in the process. Only the external SQL queue belongs to an instance.
    /// </summary>
    [ComVisible(true)]
    public class BaseRepository
    {
        // Value of OracleType.Clob in System.Data.OracleClient
        const int OracleTypeClob = 4;

        static DbProviderFactory _providerFactory;
        static string _connectionString;
        static string _schema;
        static ProviderType _providerType;
        List<EfExternalSql> _sqlList;
        /// <summary>
        /// These flags are set by SetCollation and CheckXmlBytesColumns. They keep their values for
        /// the life of the process, not per connection.
        /// </summary>
        static bool _isTurkishCollation;
        static bool _isSql2005;
        static bool _isCoallationSet;
        static bool _xmlBytesColumnExists;
        public static bool Test { get; set; }

        public static string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        public static string Schema
        {
            get
            {
                return _schema;
            }
        }

        public static ProviderType GetProviderType()
        {
            return _providerType;
        }

        public static bool IsTurkishCollation()
        {
            return _isTurkishCollation;
        }

        public static bool IsSql2005()
        {
            return _isSql2005;
        }

        #region Private Methods
        private static DbCommand CreateCommand()
        {
            return _providerFactory.CreateCommand();
        }

        /// <summary>
        /// Reads the collation and server version of the named database. If the query fails, both
        /// strings stay empty, so both flags end up false. _isCoallationSet stays false in that
        /// case, and the next Configure tries again.
        /// </summary>
        static void SetCollation(string databasename)
        {
            DbConnection connection = null;
            string collation_name = string.Empty;
            string version = string.Empty;
            try
            {
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetCollation;
                    DbParameter prmDATABASENAME = cmd.CreateParameter();
                    prmDATABASENAME.ParameterName = "DATABASENAME";
                    prmDATABASENAME.DbType = DbType.String;
                    prmDATABASENAME.Value = databasename;
                    cmd.Parameters.Add(prmDATABASENAME);
                    FixCommand(cmd);
                    // CloseConnection ties the connection's lifetime to the reader, so closing the
                    // reader also closes the connection.
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // With several rows the last one wins. With no rows both values stay empty.
                    while (rdr.Read())
                    {
                        collation_name = rdr["collation_name"] != DBNull.Value ? Extensions.ConvertToTurkish(rdr["collation_name"].ToString()) : string.Empty;
                        version = rdr["Version"] != DBNull.Value ? Extensions.ConvertToTurkish(rdr["Version"].ToString()) : string.Empty;
                    }
                    rdr.Close();
                    _isCoallationSet = true;
                }
            }
            catch (Exception ex)
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on SetCollation:{0}", ex));
                }
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            // This is a case-insensitive substring test, so a collation such as "Turkish_CI_AS"
            // sets the flag and "Latin1_General_CI_AS" clears it.
            _isTurkishCollation = collation_name.IndexOf("TURKISH", StringComparison.InvariantCultureIgnoreCase) == -1 ? false : true;
            // Any version text containing "2005" counts as SQL Server 2005.
            _isSql2005 = version.IndexOf("2005", StringComparison.InvariantCultureIgnoreCase) == -1 ? false : true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Never returns null. On error, or for an unknown table, the list is empty. Length is 0
        /// where the column has no character maximum length, such as numeric or date columns.
        /// </summary>
        public static List<ColumnDefinition> GetTableDefinition(string tableName)
        {
            DbConnection connection = null;
            List<ColumnDefinition> lstColumns = new List<ColumnDefinition>();
            try
            {
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetColumnDefinition;
                    DbParameter prmTABLENAME = cmd.CreateParameter();
                    prmTABLENAME.ParameterName = "TABLENAME";
                    prmTABLENAME.DbType = DbType.String;
                    prmTABLENAME.Value = tableName;
                    cmd.Parameters.Add(prmTABLENAME);
                    FixCommand(cmd);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        ColumnDefinition column = new ColumnDefinition
                        {
                            ColumnName = rdr["COLUMN_NAME"] != DBNull.Value ? rdr["COLUMN_NAME"].ToString() : string.Empty,
                            DataType = rdr["DATA_TYPE"] != DBNull.Value ? rdr["DATA_TYPE"].ToString() : string.Empty,
                            Length = rdr["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value ? Convert.ToInt32(rdr["CHARACTER_MAXIMUM_LENGTH"]) : 0
                        };
                        lstColumns.Add(column);
                    }
                    rdr.Close();
                }
                return lstColumns;
            }
            catch (Exception ex)
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetTableDefinition:{0}", ex));
                }
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            return lstColumns;
        }

        public static bool XmlBytesColumnsExists()
        {
            return _xmlBytesColumnExists;
        }

        /// <summary>
        /// Must run before any other data access. Schema and connection string are stored before
        /// the column check because that check opens a connection and reads _schema.
        /// </summary>
        [ComVisible(false)]
        public static void Configure(string connectionString, string schema, ProviderType providerType)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new Exception("ConnectionString is not configured");

            _providerType = providerType;
            string providerName = string.Empty;
            // A ProviderType outside these three cases leaves providerName empty when the factory
            // is looked up.
            switch (providerType)
            {
                case ProviderType.SystemDataSqlClient:
                    providerName = "System.Data.SqlClient";
                    break;
                case ProviderType.SystemDataOracleClient:
                    providerName = "System.Data.OracleClient";
                    break;
                case ProviderType.OracleDataAccessClient:
                    providerName = "Oracle.DataAccess.Client";
                    break;
            }
            _providerFactory = DbProviderFactories.GetFactory(providerName);

            // Schema is never null after this, only empty.
            _schema = string.IsNullOrEmpty(schema) ? string.Empty : schema;
            _connectionString = connectionString;

            // The check is skipped only after the column has been found. A missing column or a
            // failed check makes every later Configure look again.
            if (!_xmlBytesColumnExists)
                CheckXmlBytesColumns();

            // Collation and version are detected only on SQL Server. On Oracle both flags stay
            // false.
            if (_providerType != ProviderType.SystemDataSqlClient)
                return;

            if (_isCoallationSet)
                return;
            // The database name is taken from the "initial catalog" key only. Any other form falls
            // back to Schema.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            SetCollation(builder.ContainsKey("initial catalog") ? builder["initial catalog"].ToString() : Schema);
        }

        /// <summary>
        /// CommandText is used as a composite format string, so literal braces in SQL must be
        /// written as {{ and }}. Call this once per command. Example with "SELECT * FROM {0}TBLX"
        /// and dorlevelDb true: SQL Server gets "DORLEVEL..TBLX" and Oracle gets "DORLEVEL.TBLX".
        /// With dorlevelDb false, SQL Server gets "TBLX" and Oracle gets "&lt;Schema&gt;.TBLX".
        /// </summary>
        [ComVisible(false)]
        public static void FixCommand(IDbCommand command, bool dorlevelDb = false)
        {
            // Timeout is in seconds, so 600 allows ten minutes.
            command.CommandTimeout = 600;
            // Only the first output parameter is handled. Any further ones are left as they are.
            IEnumerable<DbParameter> outparams = command.Parameters.Cast<DbParameter>().Where(t => t.Direction == ParameterDirection.Output);
            DbParameter outparam = null;
            StringBuilder sb = new StringBuilder();
            if (outparams.Any())
            {
                outparam = outparams.First();
            }

            if (command is SqlCommand)
            {
                // Sql Server
                command.CommandText = string.Format(command.CommandText, string.Format("{0}", dorlevelDb ? "DORLEVEL.." : string.Empty));
                if (outparam != null)
                {
                    sb.Append(command.CommandText);
                    // SCOPE_IDENTITY returns the identity created by the preceding INSERT in the
                    // same batch. The name is written after "@", so parameter names are set
                    // without that prefix.
                    sb.Append(string.Format(" SET @{0}=SCOPE_IDENTITY()", outparam.ParameterName));
                    command.CommandText = sb.ToString();
                }

                foreach (IDbDataParameter item in command.Parameters)
                {
                    // Only string inputs that carry a value are converted. DBNull values and
                    // output parameters pass through unchanged.
                    if (item.DbType == DbType.String && item.Value != DBNull.Value && item.Direction == ParameterDirection.Input)
                    {
                        item.Value = Extensions.ConvertFromTurkish(item.Value.ToString());
                        GC.Collect();
                    }
                }
            }
            else
            {
                // Oracle
                var prpFI = command.GetType().GetProperty("BindByName");
                if (prpFI != null)
                {
                    prpFI.SetValue(command, true, null);
                }
                command.CommandText = string.Format(command.CommandText, string.Format("{0}", dorlevelDb ? "DORLEVEL." : Schema + "."));
                // Every "@" in the text becomes ":", including any inside literals. Shared SQL
                // therefore writes placeholders as @NAME.
                command.CommandText = command.CommandText.Replace("@", ":");

                foreach (IDbDataParameter item in command.Parameters)
                {
                    item.ParameterName = item.ParameterName.Replace("@", ":");
                    // The CLOB type is set only when BindByName is absent, that is, for
                    // System.Data.OracleClient. This makes XMLVERI bind as a CLOB rather than a
                    // plain string.
                    if (item.ParameterName.Equals("XMLVERI", StringComparison.InvariantCultureIgnoreCase) && prpFI == null)
                    {
                        var prpInfo = item.GetType().GetProperty("OracleType");
                        if (prpInfo != null)
                        {
                            prpInfo.SetValue(item, OracleTypeClob, null);
                        }
                    }
                }
                if (outparam != null)
                {
                    sb.Append(command.CommandText);
                    // The output parameter name is used both as the returned column and as the
                    // bind name, so it must equal the column name.
                    sb.Append(string.Format(" RETURNING {0} INTO :{0}", outparam.ParameterName));
                    command.CommandText = sb.ToString();
                }
            }
        }

        /// <summary>
        /// Statements queue on this instance until ExecuteExternalSqls runs them.
        /// </summary>
        public void AddExternalSql(EfExternalSql sql)
        {
            if (_sqlList == null)
                _sqlList = new List<EfExternalSql>();

            _sqlList.Add(sql);
        }

        /// <summary>
        /// Runs on the caller's command, so on its connection and any transaction it holds.
        /// Existing parameters are cleared first. If a statement throws, the queue is not cleared.
        /// </summary>
        [ComVisible(false)]
        public void ExecuteExternalSqls(DbCommand cmd, object tableObj)
        {
            if (_sqlList != null && _sqlList.Count > 0)
            {
                cmd.Parameters.Clear();
                // On Oracle, unqualified names in the queued SQL resolve against Schema after this
                // statement.
                if (!(cmd is SqlCommand))
                { cmd.CommandText = string.Format("ALTER SESSION SET CURRENT_SCHEMA={0}", Schema); cmd.ExecuteNonQuery(); }

                foreach (var sql in _sqlList)
                {
                    cmd.CommandText = sql.SqlText;
                    if (sql.ParameterList != null && sql.ParameterList.Count > 0)
                    {
                        foreach (var sqlParameter in sql.ParameterList)
                        {
                            var idParameterValue = tableObj.GetType().GetProperty(sqlParameter.ParameterPropertyName).GetValue(tableObj, null);
                            // The value is pasted into the text as a literal by plain string
                            // replacement, so the property must exist; a null value is pasted as
                            // empty text. A name that starts another, such as ":ID" inside ":IDX",
                            // is replaced within it too.
                            cmd.CommandText = cmd.CommandText.Replace(sqlParameter.ParameterName, Convert.ToString(idParameterValue));
                        }
                    }
                    cmd.ExecuteNonQuery();
                }
                _sqlList.Clear();
            }
        }

        /// <summary>
        /// Returns an unopened connection, or null if the factory yields none. Configure must have
        /// run first, otherwise this throws.
        /// </summary>
        [ComVisible(false)]
        public static DbConnection CreateConnection()
        {
            if (string.IsNullOrEmpty(ConnectionString))
                throw new Exception("ConnectionString is not configured");

            DbConnection conn = _providerFactory.CreateConnection();
            if (conn == null) return null;
            conn.ConnectionString = ConnectionString;
            return conn;
        }

        [ComVisible(false)]
        public static DbDataAdapter CreateDataAdapter()
        {
            return _providerFactory.CreateDataAdapter();
        }

        [ComVisible(false)]
        public static DbCommandBuilder CreateCommandBuilder()
        {
            return _providerFactory.CreateCommandBuilder();
        }

        /// <summary>
        /// sqlText is sent as is, without FixCommand. It gets no placeholder expansion, no
        /// parameter renaming and no 600-second timeout. It must return a count.
        /// </summary>
        [ComVisible(false)]
        public static bool IfTableExists(string sqlText)
        {
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    cmd.CommandText = sqlText;
                    return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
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

        /// <summary>
        /// FixCommand is not applied here, so the SQL and the FUNCTIONNAME parameter reach the
        /// server exactly as written.
        /// </summary>
        [ComVisible(false)]
        public static bool CheckFunctionExists(string functionName)
        {
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.CheckFunctionExistsSql;
                    DbParameter functionNameParameter = cmd.CreateParameter();
                    functionNameParameter.ParameterName = "FUNCTIONNAME";
                    functionNameParameter.Value = functionName;
                    functionNameParameter.DbType = DbType.String;
                    cmd.Parameters.Add(functionNameParameter);
                    return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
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

        [ComVisible(false)]
        public static void CreateEfEngFunction()
        {
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.CreateEFENGFunction;
                    // The function is created in the DORLEVEL database, or under the DORLEVEL
                    // schema on Oracle.
                    FixCommand(cmd, true);
                    cmd.ExecuteNonQuery();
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

        #region Private Methods
        /// <summary>
        /// Adds the XML byte column to the envelope table when it is missing. The flag stays false
        /// after the ALTER, so the next Configure finds the column and sets it.
        /// </summary>
        [ComVisible(false)]
        private static void CheckXmlBytesColumns()
        {
            DbConnection connection = null;
            try
            {
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = _providerType == ProviderType.SystemDataSqlClient ? SqlStrings.CheckXmlBytesColumn : string.Format(SqlStrings.CheckXmlBytesColumnOra, _schema);
                    FixCommand(cmd);

                    _xmlBytesColumnExists = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                    if (_xmlBytesColumnExists)
                        return;

                    // ExecuteScalar does not close the connection, so this reopen runs only if it
                    // was closed some other way.
                    if (connection.State == ConnectionState.Closed)
                        connection.Open();

                    cmd.CommandText = _providerType == ProviderType.SystemDataSqlClient ? SqlStrings.AlterZarfForXmlBytes : SqlStrings.AlterZarfForXmlBytesOra;
                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                    if (_providerType != ProviderType.SystemDataSqlClient)
                        return;
                    // sp_refreshview updates the stored metadata of EFATZARF, so the view sees the
                    // new column.
                    cmd.CommandText = "sp_refreshview 'EFATZARF'";
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on CheckXmlBytesColumns:{0}", ex));
                }
                // A failed check or ALTER leaves the flag false, so the next Configure tries
                // again.
                _xmlBytesColumnExists = false;
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
        }
        #endregion

        #endregion
    }
}
