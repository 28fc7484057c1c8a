/*
 * Reads company reference data and stored documents through the static settings in BaseRepository:
 * company codes from a per-company table, the company list and e-invoice party records from the
 * DORLEVEL database, and a document's file bytes by record number. Each method builds its own
 * connection with CreateConnection, so Configure must have run first. It fills a command and
 * passes it through FixCommand, which expands the {0} table prefix and adapts parameters to SQL
 * Server or Oracle. It then maps reader rows into entity objects. Readers are opened with
 * CloseConnection, and the finally blocks close the connection only when it is still open. Error
 * handling differs by method: company codes fall back to an empty list, the document lookup logs
 * and returns an empty object, and the other lookups let exceptions reach the caller.
 */
namespace Dorlevel.EFatura.DataObjects.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Dorlevel.EFatura.DataObjects.Entity;

    /// <summary>
    /// Every method opens its own connection, so the class holds no connection between calls.
    /// </summary>
    [ComVisible(true)]
    public class CompanyRepository : BaseRepository
    {
        /// <summary>
        /// The company name becomes part of the SQL as an identifier, not a parameter. Any error,
        /// including a null ISLETME_KODU failing Convert.ToInt16, yields an empty list instead of
        /// an exception.
        /// </summary>
        public List<TBLISLETMELER> GetIsletmeler(string company)
        {
            List<TBLISLETMELER> result = new List<TBLISLETMELER>();
            // The using block disposes the connection even when a return or an exception leaves
            // the method early.
            using (DbConnection conn = BaseRepository.CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    // The qualified company prefix fills {0} here, before FixCommand runs its own
                    // string.Format over the same text. For example, on SQL Server "ACME" is
                    // placed as "[ACME]..".
                    cmd.CommandText = string.Format(SqlStrings.GetTblIsletmeler, QualifyCompany(company));
                    // dorlevelDb is false, so on Oracle any remaining {0} would get Schema. The
                    // call also sets the 600-second timeout.
                    BaseRepository.FixCommand(cmd);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        // Convert.ToInt16 throws on a NULL code or on a value outside
                        // -32768..32767. That exception lands in the catch below.
                        TBLISLETMELER item = new TBLISLETMELER
                        {
                            ADI = rdr["ADI"] == DBNull.Value ? string.Empty : rdr["ADI"].ToString().ConvertToTurkish(),
                            ISLETME_KODU = Convert.ToInt16(rdr["ISLETME_KODU"])
                        };
                        result.Add(item);
                    }
                    rdr.Close();
                    return result;
                }
                catch (Exception)
                {
                    // Rows already read are discarded and the exception is not logged. The caller
                    // cannot tell a failure from a company with no rows.
                    return new List<TBLISLETMELER>();
                }
                finally
                {
                    // After a full read, closing the reader has already closed the connection.
                    // This close only matters when the code failed before or during the read.
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Turns a company name into an identifier prefix, and a null name throws. On SQL Server it
        /// is bracketed with "]" doubled, for example "ab]c" becomes "[ab]]c]..". On Oracle a plain
        /// name such as "CO_01" stays bare as "CO_01.". Other names are double-quoted, so "my co"
        /// becomes "\"my co\".". A name containing a double quote is rejected.
        /// </summary>
        private static string QualifyCompany(string company)
        {
            // On SQL Server the name is bracket-quoted. The two dots use the default schema of the
            // database with that name.
            if (BaseRepository.GetProviderType() == ProviderType.SystemDataSqlClient)
                return "[" + company.Replace("]", "]]") + "]..";
            // On Oracle, a name that starts with a letter and holds only letters, digits, _, $ or
            // # is left unquoted, so the server matches it case-insensitively. char.IsLetter also
            // accepts non-ASCII letters.
            if (company.Length > 0 && char.IsLetter(company[0]) && company.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#'))
                return company + ".";
            // A double quote cannot be escaped inside an Oracle quoted identifier, so such names
            // are refused here rather than passed on.
            if (company.IndexOf('"') >= 0)
                throw new ArgumentException("Invalid company name", "company");
            // A quoted Oracle identifier is matched with its exact case and spacing.
            return "\"" + company + "\".";
        }

        /// <summary>
        /// Reads from the DORLEVEL database. There is no catch here, so errors reach the caller. A
        /// null SIRKETYILI stays null.
        /// </summary>
        public List<SIRKETLER30> GetSirketler30()
        {
            // The typed null gives the conditional below a short? branch, so a NULL year maps to
            // null.
            short? defShort = new short?();
            List<SIRKETLER30> result = new List<SIRKETLER30>();
            using (DbConnection conn = BaseRepository.CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.GetSirketler30;
                    // dorlevelDb true makes {0} become "DORLEVEL.." on SQL Server and "DORLEVEL."
                    // on Oracle.
                    BaseRepository.FixCommand(cmd, true);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        // A year outside the Int16 range makes Convert.ToInt16 throw. With no
                        // catch, the exception reaches the caller after the finally runs.
                        SIRKETLER30 item = new SIRKETLER30
                        {
                            SIRKET = rdr["SIRKET"] == DBNull.Value ? string.Empty : rdr["SIRKET"].ToString().ConvertToTurkish(),
                            SIRKETYILI = rdr["SIRKETYILI"] == DBNull.Value ? defShort : Convert.ToInt16(rdr["SIRKETYILI"])
                        };
                        result.Add(item);
                    }
                    rdr.Close();
                    return result;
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
        /// A null or empty identifier returns null, not an empty list. No matching row returns an
        /// empty list. TARIH is cast directly, so the provider must return it as DateTime.
        /// </summary>
        public List<TBLEFATCARI> GetTblEfatCari(string identifier)
        {
            // The check runs before any connection is created, so an empty key costs no round
            // trip.
            if (string.IsNullOrEmpty(identifier))
                return null;

            // These typed nulls let the TARIH and PROFILEID conditionals produce nullable values.
            byte? defByte = new byte?();
            DateTime? defDateTime = new DateTime?();
            List<TBLEFATCARI> result = new List<TBLEFATCARI>();
            using (DbConnection conn = BaseRepository.CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.GetEfatCari;
                    DbParameter prmIDENTIFIER = cmd.CreateParameter();
                    prmIDENTIFIER.ParameterName = "IDENTIFIER";
                    // DbType.String matters: on SQL Server, FixCommand passes input string values
                    // through ConvertFromTurkish before sending them. On Oracle the value is sent
                    // unchanged.
                    prmIDENTIFIER.DbType = DbType.String;
                    prmIDENTIFIER.Value = identifier;
                    cmd.Parameters.Add(prmIDENTIFIER);
                    // The query runs against the DORLEVEL database, or the DORLEVEL schema on
                    // Oracle, not the configured Schema.
                    BaseRepository.FixCommand(cmd, true);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        // PROFILEID throws outside 0..255, and TARIH throws InvalidCastException
                        // if the provider returns anything other than a DateTime. Only TITLE gets
                        // the Turkish character conversion.
                        TBLEFATCARI item = new TBLEFATCARI
                        {
                            IDENTIFIER = rdr["IDENTIFIER"] == DBNull.Value ? string.Empty : rdr["IDENTIFIER"].ToString(),
                            ALIAS = rdr["ALIAS"] == DBNull.Value ? string.Empty : rdr["ALIAS"].ToString(),
                            TITLE = rdr["TITLE"] == DBNull.Value ? string.Empty : rdr["TITLE"].ToString().ConvertToTurkish(),
                            EFATTYPE = rdr["EFATTYPE"] == DBNull.Value ? string.Empty : rdr["EFATTYPE"].ToString(),
                            TARIH = rdr["TARIH"] == DBNull.Value ? defDateTime : (DateTime?)rdr["TARIH"],
                            PROFILEID = rdr["PROFILEID"] == DBNull.Value ? defByte : Convert.ToByte(rdr["PROFILEID"]),
                            UPDATE_KODU = rdr["UPDATE_KODU"] == DBNull.Value ? string.Empty : rdr["UPDATE_KODU"].ToString()
                        };
                        result.Add(item);
                    }
                    rdr.Close();
                    // An empty list here means the key matched no row, which differs from the null
                    // returned for an empty key.
                    return result;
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
        /// Same contract as the identifier lookup, keyed on alias.
        /// </summary>
        public List<TBLEFATCARI> GetTblEfatCariByAlias(string alias)
        {
            // An empty alias returns null before any connection is opened.
            if (string.IsNullOrEmpty(alias))
                return null;

            byte? defByte = new byte?();
            DateTime? defDateTime = new DateTime?();
            List<TBLEFATCARI> result = new List<TBLEFATCARI>();
            using (DbConnection conn = BaseRepository.CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    // Apart from the SQL text and the ALIAS parameter, this follows the identifier
                    // lookup step for step, so changes to the row mapping must be made in all
                    // three lookups.
                    cmd.CommandText = SqlStrings.GetEfatCariByAlias;
                    DbParameter prmALIAS = cmd.CreateParameter();
                    prmALIAS.ParameterName = "ALIAS";
                    prmALIAS.DbType = DbType.String;
                    prmALIAS.Value = alias;
                    cmd.Parameters.Add(prmALIAS);
                    // Like the other party lookups, this reads from DORLEVEL rather than the
                    // configured schema.
                    BaseRepository.FixCommand(cmd, true);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        // The mapping is the same as the identifier lookup, so the same cast and
                        // range limits apply to TARIH and PROFILEID.
                        TBLEFATCARI item = new TBLEFATCARI
                        {
                            IDENTIFIER = rdr["IDENTIFIER"] == DBNull.Value ? string.Empty : rdr["IDENTIFIER"].ToString(),
                            ALIAS = rdr["ALIAS"] == DBNull.Value ? string.Empty : rdr["ALIAS"].ToString(),
                            TITLE = rdr["TITLE"] == DBNull.Value ? string.Empty : rdr["TITLE"].ToString().ConvertToTurkish(),
                            EFATTYPE = rdr["EFATTYPE"] == DBNull.Value ? string.Empty : rdr["EFATTYPE"].ToString(),
                            TARIH = rdr["TARIH"] == DBNull.Value ? defDateTime : (DateTime?)rdr["TARIH"],
                            PROFILEID = rdr["PROFILEID"] == DBNull.Value ? defByte : Convert.ToByte(rdr["PROFILEID"]),
                            UPDATE_KODU = rdr["UPDATE_KODU"] == DBNull.Value ? string.Empty : rdr["UPDATE_KODU"].ToString()
                        };
                        result.Add(item);
                    }
                    rdr.Close();
                    return result;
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
        /// Only alias is checked for null or empty. Identifier is sent as given.
        /// </summary>
        public List<TBLEFATCARI> GetTblEfatCari(string alias, string identifier)
        {
            if (string.IsNullOrEmpty(alias))
                return null;


            byte? defByte = new byte?();
            DateTime? defDateTime = new DateTime?();
            List<TBLEFATCARI> result = new List<TBLEFATCARI>();
            using (DbConnection conn = BaseRepository.CreateConnection())
            {
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                try
                {
                    // Both keys are bound as parameters, so neither is pasted into the SQL text.
                    cmd.CommandText = SqlStrings.GetEfatCariByAliasAndIdentifier;
                    DbParameter prmALIAS = cmd.CreateParameter();
                    prmALIAS.ParameterName = "ALIAS";
                    prmALIAS.DbType = DbType.String;
                    prmALIAS.Value = alias;
                    cmd.Parameters.Add(prmALIAS);
                    DbParameter prmIDENTIFIER = cmd.CreateParameter();
                    prmIDENTIFIER.ParameterName = "IDENTIFIER";
                    prmIDENTIFIER.DbType = DbType.String;
                    prmIDENTIFIER.Value = identifier;
                    cmd.Parameters.Add(prmIDENTIFIER);
                    // FixCommand handles both string parameters the same way, converting their
                    // values on SQL Server and setting name binding on Oracle where the provider
                    // supports it.
                    BaseRepository.FixCommand(cmd, true);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        TBLEFATCARI item = new TBLEFATCARI
                        {
                            IDENTIFIER = rdr["IDENTIFIER"] == DBNull.Value ? string.Empty : rdr["IDENTIFIER"].ToString(),
                            ALIAS = rdr["ALIAS"] == DBNull.Value ? string.Empty : rdr["ALIAS"].ToString(),
                            TITLE = rdr["TITLE"] == DBNull.Value ? string.Empty : rdr["TITLE"].ToString().ConvertToTurkish(),
                            EFATTYPE = rdr["EFATTYPE"] == DBNull.Value ? string.Empty : rdr["EFATTYPE"].ToString(),
                            TARIH = rdr["TARIH"] == DBNull.Value ? defDateTime : (DateTime?)rdr["TARIH"],
                            PROFILEID = rdr["PROFILEID"] == DBNull.Value ? defByte : Convert.ToByte(rdr["PROFILEID"]),
                            UPDATE_KODU = rdr["UPDATE_KODU"] == DBNull.Value ? string.Empty : rdr["UPDATE_KODU"].ToString()
                        };
                        result.Add(item);
                    }
                    rdr.Close();
                    return result;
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
        /// Never returns null. When no row is found or the read fails, the result is an empty
        /// TBLEVRAK. With several rows the last one wins. BILGI is null when the column is NULL.
        /// </summary>
        [ComVisible(false)]
        public TBLEVRAK GetDocument(int kayitNo)
        {
            // The connection is declared outside the try so the catch and finally can inspect its
            // state.
            DbConnection connection = null;
            TBLEVRAK result = new TBLEVRAK();
            try
            {
                // If the factory returns no connection, the query is skipped and the empty
                // TBLEVRAK is returned.
                if ((connection = CreateConnection()) != null)
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetDocument;
                    DbParameter prmKAYITNO = cmd.CreateParameter();
                    prmKAYITNO.ParameterName = "KAYITNO";
                    // The Int32 type keeps this parameter out of FixCommand's Turkish string
                    // conversion.
                    prmKAYITNO.DbType = DbType.Int32;
                    prmKAYITNO.Value = kayitNo;
                    cmd.Parameters.Add(prmKAYITNO);
                    BaseRepository.FixCommand(cmd);
                    DbDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (rdr.Read())
                    {
                        // The direct cast requires the column to come back as a byte array. A row
                        // with NULL BILGI overwrites bytes set by an earlier row.
                        result.BILGI = rdr["BILGI"] == DBNull.Value ? null : (byte[])rdr["BILGI"];
                        result.DOSYAADI = rdr["DOSYAADI"] == DBNull.Value ? string.Empty : rdr["DOSYAADI"].ToString().ConvertToTurkish();
                    }
                    rdr.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                // The error is logged only when the connection was still open at the time, such as
                // a failure during the read. A failure in Open leaves no log entry.
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetDocument:{0}", ex));
                }
            }
            finally
            {
                if (connection != null && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }
            }
            // The return runs after a caught error, so the object may hold fields filled before
            // the failure.
            return result;
        }

    }
}
