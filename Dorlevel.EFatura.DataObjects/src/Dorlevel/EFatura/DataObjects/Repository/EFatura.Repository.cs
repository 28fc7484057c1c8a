using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// Static data access for the e-invoice tables. Every public method opens its own connection
    /// from CreateConnection, except the WithTransaction methods, which run on a connection and
    /// transaction the caller supplies.
    /// </summary>
    [ComVisible(false)]
    public class EFaturaRepository : BaseRepository
    {
        /// <summary>
        /// Writes one log row stamped with the local time of the call. Any failure is rolled back
        /// and swallowed, so the caller never learns whether the row was written.
        /// </summary>
        public static void InsertLog(string logMessage)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();

                using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    DbCommand cmd = cn.CreateCommand();

                    cmd.Transaction = tr;

                    try
                    {
                        cmd.CommandText = SqlStrings.InsertEFaturaLog;
                        DbParameter prmLogMessage = cmd.CreateParameter();
                        prmLogMessage.ParameterName = "INFOLOG";
                        prmLogMessage.DbType = DbType.String;
                        prmLogMessage.Value = logMessage;
                        cmd.Parameters.Add(prmLogMessage);

                        DbParameter prmTarih = cmd.CreateParameter();
                        prmTarih.ParameterName = "TARIH";
                        prmTarih.DbType = DbType.DateTime;
                        // Local time from DateTime.Now, not UTC, bound as DbType.DateTime.
                        prmTarih.Value = DateTime.Now;
                        cmd.Parameters.Add(prmTarih);

                        FixCommand(cmd);

                        cmd.ExecuteNonQuery();
                        tr.Commit();
                    }
                    catch (Exception)
                    {
                        // The exception is dropped here, so callers that log from their own catch
                        // blocks can never fail because of the logging.
                        tr.Rollback();
                    }
                    finally
                    {
                        if (cn.State == ConnectionState.Open)
                            cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Same as the string overload, but the timestamp comes from efaturaLog.TARIH, so the
        /// caller decides the time and it can differ from the moment of the insert.
        /// </summary>
        public static void InsertLog(TBLEFATURALOG efaturaLog)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();

                using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    DbCommand cmd = cn.CreateCommand();

                    cmd.Transaction = tr;

                    try
                    {
                        cmd.CommandText = SqlStrings.InsertEFaturaLog;
                        DbParameter prmLogMessage = cmd.CreateParameter();
                        prmLogMessage.ParameterName = "INFOLOG";
                        prmLogMessage.DbType = DbType.String;
                        prmLogMessage.Value = efaturaLog.INFOLOG;
                        cmd.Parameters.Add(prmLogMessage);

                        DbParameter prmTarih = cmd.CreateParameter();
                        prmTarih.ParameterName = "TARIH";
                        prmTarih.DbType = DbType.DateTime;
                        prmTarih.Value = efaturaLog.TARIH;
                        cmd.Parameters.Add(prmTarih);

                        FixCommand(cmd);

                        cmd.ExecuteNonQuery();
                        tr.Commit();
                    }
                    catch (Exception)
                    {
                        tr.Rollback();
                    }
                    finally
                    {
                        if (cn.State == ConnectionState.Open)
                            cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one envelope in its own transaction and writes the generated key back into
        /// efatZarf.INCKEYNO. Failures are returned as an Error result holding ex.ToString() rather
        /// than thrown.
        /// </summary>
        public static DbResult InsertEFatZarf(TBLEFATZARF efatZarf)
        {
            // The outer try also turns failures of CreateConnection, Open and BeginTransaction
            // into an Error result. The inner try only covers the command itself.
            try
            {
                using (DbConnection cn = CreateConnection())
                {
                    cn.Open();

                    using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        DbCommand cmd = cn.CreateCommand();

                        cmd.Transaction = tr;

                        try
                        {
                            cmd.CommandText = SqlStrings.InsertEFatZarf;
                            // CreateParameters binds the entity's fields and returns the parameter
                            // named INCKEYNO. Its Value is read only after ExecuteNonQuery, so the
                            // statement must fill it during execution.
                            DbParameter prmInckeyNo = efatZarf.CreateParameters(cmd, "INCKEYNO");
                            FixCommand(cmd);

                            cmd.ExecuteNonQuery();
                            int result = 0;
                            // If the returned value does not parse as an int, result stays 0 and
                            // the entity gets key 0 without any error. A null Value throws on
                            // ToString, which lands in the catch and rolls back.
                            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
                            efatZarf.INCKEYNO = result;
                            // The key is copied onto the entity before Commit, so on an Error
                            // result the entity may still carry a key that was never committed.
                            tr.Commit();

                            return new DbResult { ResultType = DbResultType.Success };
                        }
                        catch (Exception ex)
                        {
                            tr.Rollback();
                            return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
                        }
                        finally
                        {
                            if (cn.State == ConnectionState.Open)
                                cn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Caller owns cn and tr. There is no commit, rollback or catch here, so exceptions reach
        /// the caller, which must roll back. The generated key is read back the same way as in
        /// InsertEFatZarf, with 0 when it cannot be parsed.
        /// </summary>
        public static void InsertEFatZarfWithTransaction(TBLEFATZARF efatZarf, DbTransaction tr, DbConnection cn)
        {
            DbCommand cmd = cn.CreateCommand();

            cmd.Transaction = tr;

            cmd.CommandText = SqlStrings.InsertEFatZarf;
            DbParameter prmInckeyNo = efatZarf.CreateParameters(cmd, "INCKEYNO");
            FixCommand(cmd);

            cmd.ExecuteNonQuery();
            int result = 0;
            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
            efatZarf.INCKEYNO = result;
        }

        /// <summary>
        /// Same pattern as InsertEFatZarf for a response row. The key is written to
        /// efatYanit.INCKEYNO before the commit.
        /// </summary>
        public static DbResult InsertEFatYanit(TBLEFATYANIT efatYanit)
        {
            try
            {
                using (DbConnection cn = CreateConnection())
                {
                    cn.Open();

                    using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        DbCommand cmd = cn.CreateCommand();

                        cmd.Transaction = tr;

                        try
                        {
                            cmd.CommandText = SqlStrings.InsertEFatYanit;
                            DbParameter prmInckeyNo = efatYanit.CreateParameters(cmd, "INCKEYNO");
                            FixCommand(cmd);

                            cmd.ExecuteNonQuery();
                            int result = 0;
                            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
                            efatYanit.INCKEYNO = result;
                            tr.Commit();

                            return new DbResult { ResultType = DbResultType.Success };
                        }
                        catch (Exception ex)
                        {
                            tr.Rollback();
                            return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
                        }
                        finally
                        {
                            if (cn.State == ConnectionState.Open)
                                cn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Transaction-bound form of InsertEFatYanit. The caller must commit or roll back, and
        /// exceptions propagate.
        /// </summary>
        public static void InsertEFatYanitWithTransaction(TBLEFATYANIT efatYanit, DbTransaction tr, DbConnection cn)
        {
            DbCommand cmd = cn.CreateCommand();

            cmd.Transaction = tr;

            cmd.CommandText = SqlStrings.InsertEFatYanit;
            DbParameter prmInckeyNo = efatYanit.CreateParameters(cmd, "INCKEYNO");
            FixCommand(cmd);

            cmd.ExecuteNonQuery();
            int result = 0;
            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
            efatYanit.INCKEYNO = result;
        }

        /// <summary>
        /// Same pattern as InsertEFatZarf for an invoice row. The key goes to efatura.INCKEYNO, and
        /// failures come back as an Error result.
        /// </summary>
        public static DbResult InsertEFatura(TBLEFATURA efatura)
        {
            try
            {
                using (DbConnection cn = CreateConnection())
                {
                    cn.Open();

                    using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        DbCommand cmd = cn.CreateCommand();

                        cmd.Transaction = tr;

                        try
                        {
                            cmd.CommandText = SqlStrings.InsertEFatura;
                            DbParameter prmInckeyNo = efatura.CreateParameters(cmd, "INCKEYNO");
                            FixCommand(cmd);

                            cmd.ExecuteNonQuery();
                            int result = 0;
                            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
                            efatura.INCKEYNO = result;
                            tr.Commit();

                            return new DbResult { ResultType = DbResultType.Success };
                        }
                        catch (Exception ex)
                        {
                            tr.Rollback();
                            return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
                        }
                        finally
                        {
                            if (cn.State == ConnectionState.Open)
                                cn.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new DbResult { ResultType = DbResultType.Error, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Transaction-bound form of InsertEFatura. The caller owns commit and rollback.
        /// </summary>
        public static void InsertEFaturaWithTransaction(TBLEFATURA efatura, DbTransaction tr, DbConnection cn)
        {
            DbCommand cmd = cn.CreateCommand();
            cmd.Transaction = tr;
            cmd.CommandText = SqlStrings.InsertEFatura;
            DbParameter prmInckeyNo = efatura.CreateParameters(cmd, "INCKEYNO");
            FixCommand(cmd);
            cmd.ExecuteNonQuery();
            int result = 0;
            Int32.TryParse(prmInckeyNo.Value.ToString(), out result);
            efatura.INCKEYNO = result;
        }

        /// <summary>
        /// Stores an envelope together with its responses and invoices as one unit. Either all rows
        /// commit or none do. Unlike the single-row inserts, a failure is rethrown after the
        /// rollback instead of being returned as a result.
        /// </summary>
        public static void InsertEnvelope(TBLEFATZARF zarf, List<TBLEFATYANIT> efatYanitList, List<TBLEFATURA> efaturaList)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();
                using (DbTransaction tr = cn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        // The envelope must be inserted first, because its generated INCKEYNO is
                        // what the response rows below are linked by.
                        InsertEFatZarfWithTransaction(zarf, tr, cn);
                        foreach (var item in efatYanitList)
                        {
                            // Each response is linked to the envelope by putting the envelope key
                            // into YEDEK3. This overwrites whatever YEDEK3 the caller had set.
                            item.YEDEK3 = zarf.INCKEYNO;
                            InsertEFatYanitWithTransaction(item, tr, cn);
                        }
                        // Invoice rows get no link field from the envelope here. Whatever link
                        // they carry must already be set by the caller. Empty lists just skip
                        // their loop, while a null list throws inside the try and rolls back the
                        // envelope too.
                        foreach (var item in efaturaList)
                        {
                            InsertEFaturaWithTransaction(item, tr, cn);
                        }
                        tr.Commit();
                    }
                    catch (Exception)
                    {
                        tr.Rollback();
                        // throw; keeps the original stack trace for the caller.
                        throw;
                    }
                    finally
                    {
                        if (cn.State == ConnectionState.Open)
                            cn.Close();
                    }

                }

            }
        }

        /// <summary>
        /// Sets the response state of the envelope matching both ZARFID and SUBE_KODU, with no
        /// explicit transaction. Matching no row is not reported. Errors are written to the log
        /// table, not thrown.
        /// </summary>
        public static void UpdateEnvelopeResponseState(string instanceIdentifier, int responseState, short branchCode)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.UpdateEnvelopeResponseState;
                    DbParameter prmZarfID = cmd.CreateParameter();
                    prmZarfID.ParameterName = "ZARFID";
                    prmZarfID.DbType = DbType.String;
                    prmZarfID.Value = instanceIdentifier;
                    cmd.Parameters.Add(prmZarfID);
                    DbParameter prmSubeKodu = cmd.CreateParameter();
                    prmSubeKodu.ParameterName = "SUBE_KODU";
                    prmSubeKodu.DbType = DbType.Int16;
                    prmSubeKodu.Value = branchCode;
                    cmd.Parameters.Add(prmSubeKodu);
                    DbParameter prmState = cmd.CreateParameter();
                    prmState.ParameterName = "YEDEK3";
                    // responseState is an int but bound as Int16, so the state codes must fit in a
                    // short.
                    prmState.DbType = DbType.Int16;
                    prmState.Value = responseState;
                    cmd.Parameters.Add(prmState);
                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Logging goes through InsertLog, which opens its own connection and
                    // transaction, so the log row does not depend on this connection's state. The
                    // log entry includes the envelope id and the full exception text.
                    TBLEFATURALOG efatLog = new TBLEFATURALOG();
                    efatLog.INFOLOG = string.Format("{0} Exception on UpdateEnvelopeResponseState:{1} ", instanceIdentifier, ex);
                    efatLog.TARIH = DateTime.Now;
                    InsertLog(efatLog);
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Loads the envelope matching ZARFID, SUBE_KODU and TIP. Returns null when no row matches.
        /// If several rows match, the last one read wins. Query and mapping errors are not caught
        /// and reach the caller.
        /// </summary>
        public static TBLEFATZARF GetEnvelopeWithBranch(string instanceIdentifier, short branchCode, byte optype)
        {
            TBLEFATZARF afZarf = null;
            int? nullableInt = null;
            float? nullableFloat = null;
            byte[] bytes = null;
            DateTime? dtNull = null;
            using (DbConnection cn = CreateConnection())
            {
                // Open sits outside the try, so connection failures propagate before the finally
                // is set up.
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.GetEnvelopeWithBranch;

                    DbParameter prmZarfID = cmd.CreateParameter();
                    prmZarfID.ParameterName = "ZARFID";
                    prmZarfID.DbType = DbType.String;
                    prmZarfID.Value = instanceIdentifier;
                    cmd.Parameters.Add(prmZarfID);

                    DbParameter prmSubeKodu = cmd.CreateParameter();
                    prmSubeKodu.ParameterName = "SUBE_KODU";
                    prmSubeKodu.DbType = DbType.Int16;
                    prmSubeKodu.Value = branchCode;
                    cmd.Parameters.Add(prmSubeKodu);

                    DbParameter prmTip = cmd.CreateParameter();
                    prmTip.ParameterName = "TIP";
                    prmTip.DbType = DbType.Byte;
                    prmTip.Value = optype;
                    cmd.Parameters.Add(prmTip);

                    FixCommand(cmd);


                    // CloseConnection closes cn when the reader is closed. That is why the finally
                    // below usually finds the connection already closed.
                    using (DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (dr.Read())
                        {
                            // Column mapping. TARIH, ZARFTIP, TIP, DURUM, INCKEYNO and SUBE_KODU
                            // are read without a DBNull check, so a null in any of them throws. A
                            // null KAYITTARIHI becomes DateTime.MinValue and a null PROFILEID
                            // becomes 0, not null. Text columns pass through
                            // Extensions.ConvertToTurkish, except ZARFID.
                            afZarf = new TBLEFATZARF
                            {
                                INCKEYNO = Convert.ToInt32(dr["INCKEYNO"]),
                                SUBE_KODU = Convert.ToInt16(dr["SUBE_KODU"]),
                                ZARFID = dr["ZARFID"].ToString(),
                                CARI_KODU = dr["CARI_KODU"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["CARI_KODU"].ToString()),
                                TARIH = (DateTime)dr["TARIH"],
                                GUNCELLEMETARIHI = dr["GUNCELLEMETARIHI"] == DBNull.Value ? dtNull : (DateTime?)dr["GUNCELLEMETARIHI"],
                                ZARFTIP = Convert.ToByte(dr["ZARFTIP"]),
                                TIP = Convert.ToByte(dr["TIP"]),
                                XMLVERI = Extensions.ConvertToTurkish(dr["XMLVERI"].ToString()).Trim(),
                                DURUM = Convert.ToInt16(dr["DURUM"]),
                                ACIKLAMA = dr["ACIKLAMA"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["ACIKLAMA"].ToString()),
                                KAYITYAPANKUL = dr["KAYITYAPANKUL"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["KAYITYAPANKUL"].ToString()),
                                KAYITTARIHI = dr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)dr["KAYITTARIHI"],
                                DUZELTMEYAPANKUL = dr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["DUZELTMEYAPANKUL"].ToString()),
                                DUZELTMETARIHI = dr["DUZELTMETARIHI"] == DBNull.Value ? dtNull : (DateTime?)dr["DUZELTMETARIHI"],
                                YEDEK1 = dr["YEDEK1"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK1"].ToString()),
                                YEDEK2 = dr["YEDEK2"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK2"].ToString()),
                                YEDEK3 = dr["YEDEK3"] == DBNull.Value ? nullableInt : Convert.ToInt32(dr["YEDEK3"]),
                                YEDEK4 = dr["YEDEK4"] == DBNull.Value ? nullableInt : Convert.ToInt32(dr["YEDEK4"]),
                                YEDEK5 = dr["YEDEK5"] == DBNull.Value ? nullableFloat : Convert.ToSingle(dr["YEDEK5"]),
                                YEDEK6 = dr["YEDEK6"] == DBNull.Value ? nullableFloat : Convert.ToSingle(dr["YEDEK6"]),
                                YEDEK7 = dr["YEDEK7"] == DBNull.Value ? dtNull : (DateTime?)dr["YEDEK7"],
                                YEDEK8 = dr["YEDEK8"] == DBNull.Value ? dtNull : (DateTime?)dr["YEDEK8"],
                                YEDEK9 = dr["YEDEK9"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK9"].ToString()),
                                YEDEK10 = dr["YEDEK10"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK10"].ToString()),
                                PROFILEID = dr["PROFILEID"] == DBNull.Value ? (byte)0 : Convert.ToByte(dr["PROFILEID"]),
                                XSLTVERI = dr["XSLTVERI"] == DBNull.Value ? bytes : ((byte[])(dr["XSLTVERI"])),
                                XMLBYTES = dr["XMLBYTES"] == DBNull.Value ? null : ((byte[])(dr["XMLBYTES"]))
                            };
                        }

                        dr.Close();
                        return afZarf;
                    }
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Same lookup and mapping as GetEnvelopeWithBranch, but keyed only by INCKEYNO. It returns
        /// null when nothing matches, and exceptions propagate.
        /// </summary>
        public static TBLEFATZARF GetEnvelopeWithInckeyNo(int inckeyno)
        {
            TBLEFATZARF afZarf = null;
            int? nullableInt = null;
            float? nullableFloat = null;
            byte[] bytes = null;
            DateTime? dtNull = null;
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.GetEnvelopeWithInckeyNo;

                    DbParameter prmInckeyno = cmd.CreateParameter();
                    prmInckeyno.ParameterName = "INCKEYNO";
                    prmInckeyno.DbType = DbType.Int32;
                    prmInckeyno.Value = inckeyno;
                    cmd.Parameters.Add(prmInckeyno);

                    FixCommand(cmd);

                    using (DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (dr.Read())
                        {
                            // Must stay field-for-field in step with the mapping in
                            // GetEnvelopeWithBranch, because both build the same entity from the
                            // same columns.
                            afZarf = new TBLEFATZARF
                            {
                                INCKEYNO = Convert.ToInt32(dr["INCKEYNO"]),
                                SUBE_KODU = Convert.ToInt16(dr["SUBE_KODU"]),
                                ZARFID = dr["ZARFID"].ToString(),
                                CARI_KODU = dr["CARI_KODU"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["CARI_KODU"].ToString()),
                                TARIH = (DateTime)dr["TARIH"],
                                GUNCELLEMETARIHI = dr["GUNCELLEMETARIHI"] == DBNull.Value ? dtNull : (DateTime?)dr["GUNCELLEMETARIHI"],
                                ZARFTIP = Convert.ToByte(dr["ZARFTIP"]),
                                TIP = Convert.ToByte(dr["TIP"]),
                                XMLVERI = Extensions.ConvertToTurkish(dr["XMLVERI"].ToString()).Trim(),
                                DURUM = Convert.ToInt16(dr["DURUM"]),
                                ACIKLAMA = dr["ACIKLAMA"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["ACIKLAMA"].ToString()),
                                KAYITYAPANKUL = dr["KAYITYAPANKUL"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["KAYITYAPANKUL"].ToString()),
                                KAYITTARIHI = dr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)dr["KAYITTARIHI"],
                                DUZELTMEYAPANKUL = dr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["DUZELTMEYAPANKUL"].ToString()),
                                DUZELTMETARIHI = dr["DUZELTMETARIHI"] == DBNull.Value ? dtNull : (DateTime?)dr["DUZELTMETARIHI"],
                                YEDEK1 = dr["YEDEK1"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK1"].ToString()),
                                YEDEK2 = dr["YEDEK2"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK2"].ToString()),
                                YEDEK3 = dr["YEDEK3"] == DBNull.Value ? nullableInt : Convert.ToInt32(dr["YEDEK3"]),
                                YEDEK4 = dr["YEDEK4"] == DBNull.Value ? nullableInt : Convert.ToInt32(dr["YEDEK4"]),
                                YEDEK5 = dr["YEDEK5"] == DBNull.Value ? nullableFloat : Convert.ToSingle(dr["YEDEK5"]),
                                YEDEK6 = dr["YEDEK6"] == DBNull.Value ? nullableFloat : Convert.ToSingle(dr["YEDEK6"]),
                                YEDEK7 = dr["YEDEK7"] == DBNull.Value ? dtNull : (DateTime?)dr["YEDEK7"],
                                YEDEK8 = dr["YEDEK8"] == DBNull.Value ? dtNull : (DateTime?)dr["YEDEK8"],
                                YEDEK9 = dr["YEDEK9"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK9"].ToString()),
                                YEDEK10 = dr["YEDEK10"] == DBNull.Value ? null : Extensions.ConvertToTurkish(dr["YEDEK10"].ToString()),
                                PROFILEID = dr["PROFILEID"] == DBNull.Value ? (byte)0 : Convert.ToByte(dr["PROFILEID"]),
                                XSLTVERI = dr["XSLTVERI"] == DBNull.Value ? bytes : ((byte[])(dr["XSLTVERI"])),
                                XMLBYTES = dr["XMLBYTES"] == DBNull.Value ? null : ((byte[])(dr["XMLBYTES"]))
                            };
                        }

                        dr.Close();
                        return afZarf;
                    }
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Finds the invoice key for a UUID. InckeyNo is -1 when no row matches, when the column is
        /// null, and on error. Only ResultType tells "not found" (Success) apart from a failure
        /// (Error).
        /// </summary>
        public static GetEFaturaInckeyNoDbResult GetEFaturaInckeyNo(string uuid)
        {
            try
            {
                int inckeyNo = -1;
                using (DbConnection cn = CreateConnection())
                {
                    cn.Open();
                    DbCommand cmd = cn.CreateCommand();
                    try
                    {
                        cmd.CommandText = SqlStrings.GetEFaturaInckeyNo;

                        DbParameter prmUUID = cmd.CreateParameter();
                        prmUUID.ParameterName = "UUID";
                        prmUUID.DbType = DbType.String;
                        prmUUID.Value = uuid;
                        cmd.Parameters.Add(prmUUID);

                        FixCommand(cmd);

                        using (DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                        {
                            while (dr.Read())
                            {
                                // With several matching rows, the last row read decides the key.
                                inckeyNo = dr["INCKEYNO"] == DBNull.Value ? -1 : Convert.ToInt32(dr["INCKEYNO"]);
                            }

                            return new GetEFaturaInckeyNoDbResult { InckeyNo = inckeyNo, ResultType = DbResultType.Success };
                        }
                    }
                    catch (Exception ex)
                    {
                        return new GetEFaturaInckeyNoDbResult { InckeyNo = -1, Message = ex.ToString(), ResultType = DbResultType.Error };
                    }
                    finally
                    {
                        if (cn.State == ConnectionState.Open)
                            cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                return new GetEFaturaInckeyNoDbResult { InckeyNo = -1, Message = ex.ToString(), ResultType = DbResultType.Error };
            }
        }

        /// <summary>
        /// Returns true when the query's scalar result is above zero. A failed query also returns
        /// false, so false does not prove the branch is missing. A null scalar converts to 0 and
        /// gives false.
        /// </summary>
        public static bool BranchExists(short branchCode)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();

                DbCommand cmd = cn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.BranchExist;
                    DbParameter prmSubeKodu = cmd.CreateParameter();
                    prmSubeKodu.ParameterName = "SUBE_KODU";
                    prmSubeKodu.DbType = DbType.Int16;
                    prmSubeKodu.Value = branchCode;
                    cmd.Parameters.Add(prmSubeKodu);

                    FixCommand(cmd);

                    int c = Convert.ToInt32(cmd.ExecuteScalar());
                    return c > 0;

                }
                catch (Exception)
                {
                    // Only the branch code is logged, not the exception, and InsertLog swallows
                    // its own failures.
                    InsertLog(String.Format("Exception on checking branch code:{0}", branchCode));
                    return false;
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Maps an external currency code to the internal byte code. The value 255 is the sentinel
        /// for no row, a null column, or any exception. A failure in CreateConnection or Open,
        /// outside the try, still throws.
        /// </summary>
        public static byte GetDorlevelCurrencyCode(string currencyCode)
        {
            byte returnValue = (byte)255;

            using (DbConnection cn = CreateConnection())
            {
                cn.Open();

                DbCommand cmd = cn.CreateCommand();
                try
                {
                    // Picks the SQL Server text when the provider's command is a SqlCommand, and
                    // the Oracle text for any other provider.
                    cmd.CommandText = cmd is System.Data.SqlClient.SqlCommand ? SqlStrings.GetDorlevelCurrencyCodeSql : SqlStrings.GetDorlevelCurrencyCodeOra;
                    DbParameter prmCurrency = cmd.CreateParameter();
                    prmCurrency.ParameterName = "CURRENCYCODE";
                    prmCurrency.DbType = DbType.String;
                    prmCurrency.Value = currencyCode;
                    cmd.Parameters.Add(prmCurrency);

                    FixCommand(cmd, true);

                    using (DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (dr.Read())
                        {
                            // Last row wins. Convert.ToByte throws on values above 255, which the
                            // catch turns into 255.
                            returnValue = dr["NETSISCURRENCYCODE"] != DBNull.Value ? Convert.ToByte(dr["NETSISCURRENCYCODE"]) : (byte)255;
                        }
                        dr.Close();
                        return returnValue;
                    }
                }
                catch
                {
                    return (byte)255;
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Inserts one response line inside the caller's transaction. CreateParameters gets a null
        /// name, so no generated key is read back.
        /// </summary>
        public static void InsertEFatYanitKalemWithTransaction(TBLEFATYANITKALEM efatYanitKalem, DbTransaction tr, DbConnection cn)
        {
            DbCommand cmd = cn.CreateCommand();
            cmd.Transaction = tr;
            cmd.CommandText = SqlStrings.InsertEFatYanitKalem;
            efatYanitKalem.CreateParameters(cmd, null);
            FixCommand(cmd);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Sets REFZARFID on the response rows matching YANITID, with no explicit transaction.
        /// Errors are logged with both ids and the exception text instead of being thrown.
        /// </summary>
        public static void UpdateYanitRefZarfId(string yanitId, string referenceId)
        {
            using (DbConnection cn = CreateConnection())
            {
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                try
                {
                    cmd.CommandText = SqlStrings.UpdateYanitRefZarfId;
                    DbParameter prmReferenceId = cmd.CreateParameter();
                    prmReferenceId.ParameterName = "REFZARFID";
                    prmReferenceId.DbType = DbType.String;
                    prmReferenceId.Value = referenceId;
                    cmd.Parameters.Add(prmReferenceId);
                    DbParameter prmYanitId = cmd.CreateParameter();
                    prmYanitId.ParameterName = "YANITID";
                    prmYanitId.DbType = DbType.String;
                    prmYanitId.Value = yanitId;
                    cmd.Parameters.Add(prmYanitId);
                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    TBLEFATURALOG efatLog = new TBLEFATURALOG();
                    efatLog.INFOLOG = string.Format("{0}-{1} Exception on UpdateYanitRefZarfId:{2} ", referenceId, yanitId, ex);
                    efatLog.TARIH = DateTime.Now;
                    InsertLog(efatLog);
                }
                finally
                {
                    if (cn.State == ConnectionState.Open)
                        cn.Close();
                }
            }
        }
    }
}
