using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using Dorlevel.EFatura.DataObjects.Entity;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// Stores one settings row per COMPUTERNAME, SIRKET and ISLETME_KODU. The read methods create
    /// the table when it is missing. Update and Delete do not, so they rely on an earlier read or
    /// Save having run.
    /// </summary>
    [ComVisible(true)]
    public class EImzaRepository : BaseRepository
    {
        /// <summary>
        /// Acts as an upsert. An existing row with the same key is replaced through Update;
        /// otherwise a new row is inserted.
        /// </summary>
        public void Save(TBLEIMZAREG eImzareg)
        {
            // The key is filled in on the caller's object, so the caller sees the machine name
            // afterwards, and the lookup and the insert use the same value.
            if (String.IsNullOrEmpty(eImzareg.COMPUTERNAME)) eImzareg.COMPUTERNAME = Environment.MachineName;
            // This lookup also creates the table on first use, which the insert below depends on.
            TBLEIMZAREG eRecord = Get(eImzareg.COMPUTERNAME, eImzareg.SIRKET, eImzareg.ISLETME_KODU);
            if (eRecord != null)
                Update(eImzareg);
            else
            {
                using (var connection = CreateConnection())
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        try
                        {
                            var command = connection.CreateCommand();
                            command.Transaction = transaction;

                            command.CommandText = SqlStrings.InsertEImzaReg;
                            eImzareg.CreateParameters(command);
                            FixCommand(command, true);
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                        catch (Exception)
                        {
                            // Rolling back before rethrowing leaves no partial row, and the caller
                            // still gets the original exception.
                            transaction.Rollback();
                            throw;
                        }
                        finally
                        {
                            if (connection.State == ConnectionState.Open)
                            {
                                connection.Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no row matches. If several rows match, the loop keeps the last one
        /// read.
        /// </summary>
        public TBLEIMZAREG Get(string computerName, string company, int entity)
        {
            if (!TableExists()) { Create(); }
            TBLEIMZAREG eImzareg = null;
            int? nullableInt = null;
            short? nullableShort = null;
            DateTime? nullableDateTime = null;
            decimal? nullableDecimal = null;
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                try
                {
                    command.CommandText = SqlStrings.GetEImzaReg;
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = "COMPUTERNAME";
                    dbParameter.DbType = DbType.String;
                    // A null or empty computer name means this machine, as in Save.
                    dbParameter.Value = string.IsNullOrEmpty(computerName) ? Environment.MachineName : computerName;
                    command.Parameters.Add(dbParameter);

                    DbParameter dbParameter2 = command.CreateParameter();
                    dbParameter2.ParameterName = "SIRKET";
                    dbParameter2.DbType = DbType.String;
                    dbParameter2.Value = company;
                    command.Parameters.Add(dbParameter2);

                    DbParameter dbParameter3 = command.CreateParameter();
                    dbParameter3.ParameterName = "ISLETME_KODU";
                    dbParameter3.DbType = DbType.Int32;
                    dbParameter3.Value = entity;
                    command.Parameters.Add(dbParameter3);

                    FixCommand(command, true);
                    // CloseConnection closes the connection together with the reader. The State
                    // check in finally therefore only acts when an exception left the connection
                    // open.
                    var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // TEST and SEAL_USAGE go through Convert.ToBoolean, which throws on
                        // DBNull, so those columns must hold a value. The D_, F_ and I_ columns
                        // are unboxed directly and need the provider to return exactly DateTime,
                        // decimal and int; any other type throws InvalidCastException.
                        // ISLETME_KODU is sent as Int32 but read with Convert.ToInt16, so a stored
                        // 40000 throws OverflowException.
                        eImzareg = new TBLEIMZAREG
                        {
                            COMPUTERNAME = reader["COMPUTERNAME"].ToString(),
                            SIRKET = reader["SIRKET"].ToString(),
                            ISLETME_KODU = Convert.ToInt16(reader["ISLETME_KODU"]),
                            TEST = Convert.ToBoolean(reader["TEST"]),
                            SEAL_USAGE = Convert.ToBoolean(reader["SEAL_USAGE"]),
                            SEAL_LIBRARY = reader["SEAL_LIBRARY"] == DBNull.Value ? null : reader["SEAL_LIBRARY"].ToString(),
                            SEAL_PASSWORD = reader["SEAL_PASSWORD"] == DBNull.Value ? null : reader["SEAL_PASSWORD"].ToString(),
                            SLOTID = reader["SLOTID"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["SLOTID"]),
                            CERTIFICATE_HANDLE = reader["CERTIFICATE_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["CERTIFICATE_HANDLE"]),
                            PUBLICKEY_HANDLE = reader["PUBLICKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PUBLICKEY_HANDLE"]),
                            PRIVATEKEY_HANDLE = reader["PRIVATEKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PRIVATEKEY_HANDLE"]),
                            INTEGRATOR_USER = reader["INTEGRATOR_USER"] == DBNull.Value ? null : reader["INTEGRATOR_USER"].ToString(),
                            INTEGRATOR_OLDDATA = reader["INTEGRATOR_OLDDATA"] == DBNull.Value ? null : reader["INTEGRATOR_OLDDATA"].ToString(),
                            INTEGRATOR_PASSWORD = reader["INTEGRATOR_PASSWORD"] == DBNull.Value ? null : reader["INTEGRATOR_PASSWORD"].ToString(),
                            INTEGRATOR_VERSION = reader["INTEGRATOR_VERSION"] == DBNull.Value ? null : reader["INTEGRATOR_VERSION"].ToString(),
                            INTEGRATOR_BRANCH = reader["INTEGRATOR_BRANCH"] == DBNull.Value ? nullableShort : Convert.ToInt16(reader["INTEGRATOR_BRANCH"]),
                            C_YEDEK1 = reader["C_YEDEK1"] == DBNull.Value ? null : reader["C_YEDEK1"].ToString(),
                            C_YEDEK2 = reader["C_YEDEK2"] == DBNull.Value ? null : reader["C_YEDEK2"].ToString(),
                            D_YEDEK1 = reader["D_YEDEK1"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK1"],
                            D_YEDEK2 = reader["D_YEDEK2"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK2"],
                            F_YEDEK1 = reader["F_YEDEK1"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK1"],
                            F_YEDEK2 = reader["F_YEDEK2"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK2"],
                            I_YEDEK1 = reader["I_YEDEK1"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK1"],
                            I_YEDEK2 = reader["I_YEDEK2"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK2"],
                            S_YEDEK1 = reader["S_YEDEK1"] == DBNull.Value ? null : reader["S_YEDEK1"].ToString(),
                            S_YEDEK2 = reader["S_YEDEK2"] == DBNull.Value ? null : reader["S_YEDEK2"].ToString()
                        };
                    }
                    reader.Close();
                    return eImzareg;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Lists every row for one computer. An omitted or empty name means this machine. Returns
        /// an empty list, never null, when nothing matches.
        /// </summary>
        public List<TBLEIMZAREG> GetAllByComputer(string computerName = "")
        {
            if (!TableExists()) { Create(); }
            var regList = new List<TBLEIMZAREG>();
            TBLEIMZAREG eImzareg = null;
            int? nullableInt = null;
            short? nullableShort = null;
            DateTime? nullableDateTime = null;
            decimal? nullableDecimal = null;
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                try
                {
                    command.CommandText = SqlStrings.GetAllEImzaRegByComputer;
                    DbParameter dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = "COMPUTERNAME";
                    dbParameter.DbType = DbType.String;
                    dbParameter.Value = string.IsNullOrEmpty(computerName) ? Environment.MachineName : computerName;
                    command.Parameters.Add(dbParameter);

                    FixCommand(command, true);
                    var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Only this method passes COMPUTERNAME, SIRKET, SEAL_LIBRARY and
                        // INTEGRATOR_OLDDATA through ConvertToTurkish. Passwords, user and version
                        // are left as stored, so the same row can read differently here than
                        // through Get or GetAll.
                        eImzareg = new TBLEIMZAREG
                        {
                            COMPUTERNAME = reader["COMPUTERNAME"].ToString().ConvertToTurkish(),
                            SIRKET = reader["SIRKET"].ToString().ConvertToTurkish(),
                            ISLETME_KODU = Convert.ToInt16(reader["ISLETME_KODU"]),
                            TEST = Convert.ToBoolean(reader["TEST"]),
                            SEAL_USAGE = Convert.ToBoolean(reader["SEAL_USAGE"]),
                            SEAL_LIBRARY = reader["SEAL_LIBRARY"] == DBNull.Value ? null : reader["SEAL_LIBRARY"].ToString().ConvertToTurkish(),
                            SEAL_PASSWORD = reader["SEAL_PASSWORD"] == DBNull.Value ? null : reader["SEAL_PASSWORD"].ToString(),
                            SLOTID = reader["SLOTID"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["SLOTID"]),
                            CERTIFICATE_HANDLE = reader["CERTIFICATE_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["CERTIFICATE_HANDLE"]),
                            PUBLICKEY_HANDLE = reader["PUBLICKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PUBLICKEY_HANDLE"]),
                            PRIVATEKEY_HANDLE = reader["PRIVATEKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PRIVATEKEY_HANDLE"]),
                            INTEGRATOR_USER = reader["INTEGRATOR_USER"] == DBNull.Value ? null : reader["INTEGRATOR_USER"].ToString(),
                            INTEGRATOR_OLDDATA = reader["INTEGRATOR_OLDDATA"] == DBNull.Value ? null : reader["INTEGRATOR_OLDDATA"].ToString().ConvertToTurkish(),
                            INTEGRATOR_PASSWORD = reader["INTEGRATOR_PASSWORD"] == DBNull.Value ? null : reader["INTEGRATOR_PASSWORD"].ToString(),
                            INTEGRATOR_VERSION = reader["INTEGRATOR_VERSION"] == DBNull.Value ? null : reader["INTEGRATOR_VERSION"].ToString(),
                            INTEGRATOR_BRANCH = reader["INTEGRATOR_BRANCH"] == DBNull.Value ? nullableShort : Convert.ToInt16(reader["INTEGRATOR_BRANCH"]),
                            C_YEDEK1 = reader["C_YEDEK1"] == DBNull.Value ? null : reader["C_YEDEK1"].ToString(),
                            C_YEDEK2 = reader["C_YEDEK2"] == DBNull.Value ? null : reader["C_YEDEK2"].ToString(),
                            D_YEDEK1 = reader["D_YEDEK1"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK1"],
                            D_YEDEK2 = reader["D_YEDEK2"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK2"],
                            F_YEDEK1 = reader["F_YEDEK1"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK1"],
                            F_YEDEK2 = reader["F_YEDEK2"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK2"],
                            I_YEDEK1 = reader["I_YEDEK1"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK1"],
                            I_YEDEK2 = reader["I_YEDEK2"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK2"],
                            S_YEDEK1 = reader["S_YEDEK1"] == DBNull.Value ? null : reader["S_YEDEK1"].ToString(),
                            S_YEDEK2 = reader["S_YEDEK2"] == DBNull.Value ? null : reader["S_YEDEK2"].ToString()
                        };
                        regList.Add(eImzareg);
                    }
                    reader.Close();
                    return regList;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the rows of every computer, or an empty list when the table holds none.
        /// </summary>
        public List<TBLEIMZAREG> GetAll()
        {
            if (!TableExists()) { Create(); }
            var regList = new List<TBLEIMZAREG>();
            TBLEIMZAREG eImzareg = null;
            int? nullableInt = null;
            short? nullableShort = null;
            DateTime? nullableDateTime = null;
            decimal? nullableDecimal = null;
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                try
                {
                    command.CommandText = SqlStrings.GetAllEImzaReg;
                    FixCommand(command, true);
                    var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        eImzareg = new TBLEIMZAREG
                        {
                            COMPUTERNAME = reader["COMPUTERNAME"].ToString(),
                            SIRKET = reader["SIRKET"].ToString(),
                            ISLETME_KODU = Convert.ToInt16(reader["ISLETME_KODU"]),
                            TEST = Convert.ToBoolean(reader["TEST"]),
                            SEAL_USAGE = Convert.ToBoolean(reader["SEAL_USAGE"]),
                            SEAL_LIBRARY = reader["SEAL_LIBRARY"] == DBNull.Value ? null : reader["SEAL_LIBRARY"].ToString(),
                            SEAL_PASSWORD = reader["SEAL_PASSWORD"] == DBNull.Value ? null : reader["SEAL_PASSWORD"].ToString(),
                            SLOTID = reader["SLOTID"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["SLOTID"]),
                            CERTIFICATE_HANDLE = reader["CERTIFICATE_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["CERTIFICATE_HANDLE"]),
                            PUBLICKEY_HANDLE = reader["PUBLICKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PUBLICKEY_HANDLE"]),
                            PRIVATEKEY_HANDLE = reader["PRIVATEKEY_HANDLE"] == DBNull.Value ? nullableInt : Convert.ToInt32(reader["PRIVATEKEY_HANDLE"]),
                            INTEGRATOR_USER = reader["INTEGRATOR_USER"] == DBNull.Value ? null : reader["INTEGRATOR_USER"].ToString(),
                            INTEGRATOR_OLDDATA = reader["INTEGRATOR_OLDDATA"] == DBNull.Value ? null : reader["INTEGRATOR_OLDDATA"].ToString(),
                            INTEGRATOR_PASSWORD = reader["INTEGRATOR_PASSWORD"] == DBNull.Value ? null : reader["INTEGRATOR_PASSWORD"].ToString(),
                            INTEGRATOR_VERSION = reader["INTEGRATOR_VERSION"] == DBNull.Value ? null : reader["INTEGRATOR_VERSION"].ToString(),
                            INTEGRATOR_BRANCH = reader["INTEGRATOR_BRANCH"] == DBNull.Value ? nullableShort : Convert.ToInt16(reader["INTEGRATOR_BRANCH"]),
                            C_YEDEK1 = reader["C_YEDEK1"] == DBNull.Value ? null : reader["C_YEDEK1"].ToString(),
                            C_YEDEK2 = reader["C_YEDEK2"] == DBNull.Value ? null : reader["C_YEDEK2"].ToString(),
                            D_YEDEK1 = reader["D_YEDEK1"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK1"],
                            D_YEDEK2 = reader["D_YEDEK2"] == DBNull.Value ? nullableDateTime : (DateTime?)reader["D_YEDEK2"],
                            F_YEDEK1 = reader["F_YEDEK1"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK1"],
                            F_YEDEK2 = reader["F_YEDEK2"] == DBNull.Value ? nullableDecimal : (decimal?)reader["F_YEDEK2"],
                            I_YEDEK1 = reader["I_YEDEK1"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK1"],
                            I_YEDEK2 = reader["I_YEDEK2"] == DBNull.Value ? nullableInt : (int?)reader["I_YEDEK2"],
                            S_YEDEK1 = reader["S_YEDEK1"] == DBNull.Value ? null : reader["S_YEDEK1"].ToString(),
                            S_YEDEK2 = reader["S_YEDEK2"] == DBNull.Value ? null : reader["S_YEDEK2"].ToString()
                        };
                        regList.Add(eImzareg);
                    }
                    reader.Close();
                    return regList;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces rather than edits in place. It deletes the row by key and then inserts the
        /// whole entity, both in one transaction, so a failed insert brings the deleted row back.
        /// When no row exists, the delete removes nothing and the insert still adds one.
        /// </summary>
        public void Update(TBLEIMZAREG eImzareg)
        {
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    command.Transaction = transaction;
                    try
                    {

                        command.CommandText = SqlStrings.DeleteEImzaReg;
                        DbParameter dbParameter = command.CreateParameter();
                        dbParameter.ParameterName = "COMPUTERNAME";
                        dbParameter.DbType = DbType.String;
                        dbParameter.Value = string.IsNullOrEmpty(eImzareg.COMPUTERNAME) ? Environment.MachineName : eImzareg.COMPUTERNAME;
                        command.Parameters.Add(dbParameter);

                        DbParameter dbParameter2 = command.CreateParameter();
                        dbParameter2.ParameterName = "SIRKET";
                        dbParameter2.DbType = DbType.String;
                        dbParameter2.Value = eImzareg.SIRKET;
                        command.Parameters.Add(dbParameter2);
                        DbParameter dbParameter3 = command.CreateParameter();
                        dbParameter3.ParameterName = "ISLETME_KODU";
                        dbParameter3.DbType = DbType.Int32;
                        dbParameter3.Value = eImzareg.ISLETME_KODU;
                        command.Parameters.Add(dbParameter3);

                        FixCommand(command, true);
                        command.ExecuteNonQuery();
                        // The insert builds its own parameter set. Left in place, the three key
                        // parameters would be sent again alongside it.
                        command.Parameters.Clear();

                        command.CommandText = SqlStrings.InsertEImzaReg;
                        eImzareg.CreateParameters(command);
                        FixCommand(command, true);
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open)
                        {
                            connection.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes by the three-part key. A key that matches no row raises no error and changes
        /// nothing. An empty computer name means this machine.
        /// </summary>
        public void Delete(string computerName, string company, int entity)
        {
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    command.Transaction = transaction;
                    try
                    {
                        command.CommandText = SqlStrings.DeleteEImzaReg;
                        DbParameter dbParameter = command.CreateParameter();
                        dbParameter.ParameterName = "COMPUTERNAME";
                        dbParameter.DbType = DbType.String;
                        dbParameter.Value = string.IsNullOrEmpty(computerName) ? Environment.MachineName : computerName;
                        command.Parameters.Add(dbParameter);

                        DbParameter dbParameter2 = command.CreateParameter();
                        dbParameter2.ParameterName = "SIRKET";
                        dbParameter2.DbType = DbType.String;
                        dbParameter2.Value = company;
                        command.Parameters.Add(dbParameter2);
                        DbParameter dbParameter3 = command.CreateParameter();
                        dbParameter3.ParameterName = "ISLETME_KODU";
                        dbParameter3.DbType = DbType.Int32;
                        dbParameter3.Value = entity;
                        command.Parameters.Add(dbParameter3);

                        FixCommand(command, true);
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open)
                        {
                            connection.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the create script without checking first, so callers use it only after TableExists
        /// returns false. The provider decides the dialect: a SqlCommand gets the SQL Server
        /// script, any other command gets the Oracle one.
        /// </summary>
        public void Create()
        {
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                try
                {
                    command.CommandText = command is SqlCommand ? SqlStrings.CreateEImzaRegSql : SqlStrings.CreateEImzaRegOra;
                    FixCommand(command, true);
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the check query yields any row. When the reported CTYPE is the old
        /// narrow type, it also widens the four handle columns before returning. Every read calls
        /// this method, so every read pays for the check.
        /// </summary>
        public bool TableExists()
        {
            var exists = false;
            String colType = String.Empty;
            using (var connection = CreateConnection())
            {
                connection.Open();
                var command = connection.CreateCommand();
                try
                {
                    command.CommandText = command is SqlCommand ? SqlStrings.CheckTblEImzaRegSql : SqlStrings.CheckTblEImzaRegOra;

                    // Closing this reader also closes the first connection, which is why the
                    // widening below opens a connection of its own.
                    var reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        exists = true;
                        // If several rows come back, only the last CTYPE is tested.
                        colType = reader["CTYPE"].ToString();
                    }
                    reader.Close();
                    if (!exists) return false;
                    // smallint holds only −32768 to 32767. A handle such as 70000 needs INT, which
                    // goes up to 2,147,483,647, or an unbounded Oracle NUMBER.
                    if (colType.Equals("NUMBER5", StringComparison.InvariantCultureIgnoreCase) || colType.Equals("smallint", StringComparison.InvariantCultureIgnoreCase))
                    {
                        using (var connectionInt = CreateConnection())
                        {
                            connectionInt.Open();
                            var commandInt = connectionInt.CreateCommand();
                            // Any failure while altering is swallowed. The table is still reported
                            // as present, and the next call tries again because the type is still
                            // narrow.
                            try
                            {
                                // NUMBER5 is acted on only over Oracle and smallint only over SQL
                                // Server, so a type name from the other dialect changes nothing.
                                if (colType.Equals("NUMBER5", StringComparison.InvariantCultureIgnoreCase) && !(commandInt is SqlCommand))
                                {
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL.TBLEIMZAREG MODIFY SLOTID NUMBER";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL.TBLEIMZAREG MODIFY CERTIFICATE_HANDLE NUMBER";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL.TBLEIMZAREG MODIFY PRIVATEKEY_HANDLE NUMBER";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL.TBLEIMZAREG MODIFY PUBLICKEY_HANDLE NUMBER";
                                    commandInt.ExecuteNonQuery();
                                }

                                if (colType.Equals("smallint", StringComparison.InvariantCultureIgnoreCase) && commandInt is SqlCommand)
                                {
                                    // DORLEVEL..TBLEIMZAREG is the T-SQL form database..table
                                    // under the default schema. The Oracle statements above use
                                    // DORLEVEL as the schema name.
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL..TBLEIMZAREG ALTER COLUMN SLOTID INT NULL";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL..TBLEIMZAREG ALTER COLUMN CERTIFICATE_HANDLE INT NULL";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL..TBLEIMZAREG ALTER COLUMN PRIVATEKEY_HANDLE INT NULL";
                                    commandInt.ExecuteNonQuery();
                                    commandInt.CommandText = "ALTER TABLE DORLEVEL..TBLEIMZAREG ALTER COLUMN PUBLICKEY_HANDLE INT NULL";
                                    commandInt.ExecuteNonQuery();
                                }
                            }
                            catch { }
                            finally
                            {
                                if (connectionInt.State == ConnectionState.Open)
                                {
                                    connectionInt.Close();
                                }
                            }
                        }
                    }
                    return exists;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }
        }

    }
}
