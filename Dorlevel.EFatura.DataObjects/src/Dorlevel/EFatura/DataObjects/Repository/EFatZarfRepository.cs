using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Ionic.Zip;
using Dorlevel.EFatura.Utils;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// Exposed to COM. Most readers below catch exceptions, log them only while the connection is
    /// still open, and return an empty or partial result. Save and PrepareResendEnvelope roll back
    /// and rethrow, and GetEnvelopeInvoices lets exceptions propagate.
    /// </summary>
    [ComVisible(true)]
    public class EFatZarfRepository : BaseRepository
    {
        #region Methods

        public int Save(TBLEFATZARF zarf)
        {
            // Genel zarf boyutu kontrolü
            if (zarf.TIP == 1 && zarf.ZARFTIP == 1)
            {
                CheckZarfSize(zarf);
            }

            using (var conn = CreateConnection())
            {
                conn.Open();
                using (var tran = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        var cmd = conn.CreateCommand();
                        cmd.Transaction = tran;
                        cmd.CommandText = SqlStrings.InsertEFatZarf;
                        // The INCKEYNO parameter returned here is read after ExecuteNonQuery to
                        // get the key of the inserted row.
                        var incKeyNoParam = zarf.CreateParameters(cmd, "INCKEYNO");
                        FixCommand(cmd, false);
                        cmd.ExecuteNonQuery();
                        int incKeyNo = 0;
                        // A DBNull or non-numeric value leaves the key at 0 instead of throwing.
                        // In that case both the return value and the key seen by
                        // ExecuteExternalSqls are 0.
                        int.TryParse(incKeyNoParam.Value.ToString(), out incKeyNo);
                        zarf.INCKEYNO = incKeyNo;
                        // This runs after INCKEYNO is set, on the same command and transaction.
                        // The extra statements therefore see the new key and are rolled back with
                        // the insert if anything fails.
                        ExecuteExternalSqls(cmd, zarf);
                        tran.Commit();
                        return zarf.INCKEYNO;
                    }
                    catch (Exception)
                    {
                        // Nothing from the insert or the extra statements is committed, and the
                        // original exception reaches the caller.
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only INCKEYNO, ZARFID and KAYITTARIHI are filled; other fields keep their defaults. A
        /// DBNull KAYITTARIHI becomes DateTime.MinValue rather than null.
        /// </summary>
        public TBLEFATZARF[] GetNotDownloadedEnvelopes(short branchCode)
        {

            System.Data.Common.DbConnection fooConn = null;
            var result = new List<TBLEFATZARF>();
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetNotDownloadedEnvelopes;
                    var subeKoduParam = cmd.CreateParameter();
                    subeKoduParam.ParameterName = "SUBE_KODU";
                    subeKoduParam.DbType = System.Data.DbType.Int16;
                    subeKoduParam.Value = branchCode;
                    cmd.Parameters.Add(subeKoduParam);
                    FixCommand(cmd);

                    // With CloseConnection, closing the reader also closes the connection. The
                    // using block disposes it either way.
                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        var envelope = new TBLEFATZARF
                        {
                            INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]),
                            ZARFID = reader["ZARFID"].ToString(),
                            KAYITTARIHI = ((reader["KAYITTARIHI"] == DBNull.Value) ? DateTime.MinValue : ((DateTime?)reader["KAYITTARIHI"])),
                        };

                        result.Add(envelope);
                    }

                    reader.Close();
                }

                return result.ToArray();
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetNotDownloadedEnvelopes:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// This method is hidden from COM although the class is COM-visible.
        /// </summary>
        [ComVisible(false)]
        public TBLEFATZARF GetEnvelopeXml(int inckeyno)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = new TBLEFATZARF();
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopeXml;
                    var inckeynoParam = cmd.CreateParameter();
                    inckeynoParam.ParameterName = "INCKEYNO";
                    inckeynoParam.DbType = System.Data.DbType.Int32;
                    inckeynoParam.Value = inckeyno;
                    cmd.Parameters.Add(inckeynoParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Text goes through ConvertToTurkish and is then trimmed, so leading and
                        // trailing whitespace is never kept.
                        result.XMLVERI = reader["XMLVERI"] != DBNull.Value ? reader["XMLVERI"].ToString().ConvertToTurkish().Trim() : string.Empty;
                        result.XMLBYTES = reader["XMLBYTES"] == DBNull.Value ? null : (byte[])reader["XMLBYTES"];
                    }

                    reader.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopeXml:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Same as GetEnvelopeXml, but looked up by ZARFID. Errors are logged under the
        /// GetEnvelopeXml name.
        /// </summary>
        public TBLEFATZARF GetEnvelopeXmlByZarfId(String zarfId)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = new TBLEFATZARF();
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopeXmlByZarfId;
                    var zarfIdParam = cmd.CreateParameter();
                    zarfIdParam.ParameterName = "ZARFID";
                    zarfIdParam.DbType = System.Data.DbType.String;
                    zarfIdParam.Value = zarfId;
                    cmd.Parameters.Add(zarfIdParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        result.XMLVERI = reader["XMLVERI"] != DBNull.Value ? reader["XMLVERI"].ToString().ConvertToTurkish().Trim() : string.Empty;
                        result.XMLBYTES = reader["XMLBYTES"] == DBNull.Value ? null : (byte[])reader["XMLBYTES"];
                    }

                    reader.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopeXmlByZarfId:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// The method returns normally even when the update fails, because the error is only
        /// logged.
        /// </summary>
        public void UpdateAsDownloaded(int inckeyno)
        {
            System.Data.Common.DbConnection fooConn = null;
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateZarfAsDownloaded;
                    var inckeynoParam = cmd.CreateParameter();
                    inckeynoParam.ParameterName = "INCKEYNO";
                    inckeynoParam.DbType = System.Data.DbType.String;
                    inckeynoParam.Value = inckeyno;
                    cmd.Parameters.Add(inckeynoParam);
                    FixCommand(cmd);

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on UpdateAsDownloaded:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
        }

        /// <summary>
        /// Returns the PATH of the last row read. It returns an empty string when there is no row
        /// or the column is DBNull.
        /// </summary>
        public string GetEnvelopePath(short branchCode)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = string.Empty;
            try
            {
                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopePath;
                    var subeKoduParam = cmd.CreateParameter();
                    subeKoduParam.ParameterName = "SUBE_KODU";
                    subeKoduParam.DbType = System.Data.DbType.String;
                    subeKoduParam.Value = branchCode;
                    cmd.Parameters.Add(subeKoduParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        result = reader["PATH"] != DBNull.Value ? reader["PATH"].ToString().ConvertToTurkish() : string.Empty;
                    }
                    reader.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopePath:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one entry per row, with DBNull paths as empty strings. On error the list holds
        /// only the rows read so far.
        /// </summary>
        public List<string> GetEnvelopePaths(short branchCode)
        {
            var allpaths = new List<string>();
            System.Data.Common.DbConnection fooConn = null;
            var result = string.Empty;
            try
            {
                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopePaths;
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        result = reader["PATH"] != DBNull.Value ? reader["PATH"].ToString().ConvertToTurkish() : string.Empty;
                        allpaths.Add(result);
                    }
                    reader.Close();
                }
                return allpaths;
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopePaths:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return allpaths;
        }

        public TBLEFATURA[] GetEnvelopeInvoices(int inckeyno, out Byte profileId)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = new List<TBLEFATURA>();
            // These typed null locals give each conditional below a nullable type on both
            // branches. A bare null against an int, float or DateTime branch would not compile.
            int? yedek3 = null;
            int? yedek4 = null;
            float? yedek5 = null;
            float? yedek6 = null;
            DateTime? yedek8 = null;
            profileId = 0;
            try
            {

                using (fooConn = CreateConnection())
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopeInvoices;
                    var inckeynoParam = cmd.CreateParameter();
                    inckeynoParam.ParameterName = "INCKEYNO";
                    inckeynoParam.DbType = System.Data.DbType.Int32;
                    inckeynoParam.Value = inckeyno;
                    cmd.Parameters.Add(inckeynoParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // This is overwritten on every row, so the out value is the last row's
                        // PROFILEID. It stays 0 when no rows come back or the column is DBNull.
                        profileId = reader["PROFILEID"] == DBNull.Value ? (Byte)0 : Convert.ToByte(reader["PROFILEID"]);
                        var efatura = new TBLEFATURA
                        {
                            INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]),
                            SUBE_KODU = Convert.ToInt16(reader["SUBE_KODU"]),
                            ZARFID = reader["ZARFID"].ToString(),
                            CARI_KODU = reader["CARI_KODU"] == DBNull.Value ? null : reader["CARI_KODU"].ToString().ConvertToTurkish(),
                            TARIH = (DateTime)reader["TARIH"],
                            GUNCELLEMETARIHI = reader["GUNCELLEMETARIHI"] == DBNull.Value ? yedek8 : (DateTime?)reader["GUNCELLEMETARIHI"],
                            FTIRSIP = reader["FTIRSIP"].ToString(),
                            XMLVERI = reader["XMLVERI"].ToString().ConvertToTurkish().Trim(),
                            DURUM = Convert.ToByte(reader["DURUM"]),
                            KAYITYAPANKUL = reader["KAYITYAPANKUL"] == DBNull.Value ? null : reader["KAYITYAPANKUL"].ToString().ConvertToTurkish(),
                            KAYITTARIHI = ((reader["KAYITTARIHI"] == DBNull.Value) ? DateTime.MinValue : ((DateTime?)reader["KAYITTARIHI"])),
                            DUZELTMEYAPANKUL = reader["DUZELTMEYAPANKUL"] == DBNull.Value ? null : reader["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish(),
                            DUZELTMETARIHI = reader["DUZELTMETARIHI"] == DBNull.Value ? yedek8 : (DateTime?)reader["DUZELTMETARIHI"],
                            YEDEK1 = reader["YEDEK1"] == DBNull.Value ? null : reader["YEDEK1"].ToString().ConvertToTurkish(),
                            YEDEK2 = reader["YEDEK2"] == DBNull.Value ? null : reader["YEDEK2"].ToString().ConvertToTurkish(),
                            YEDEK3 = reader["YEDEK3"] == DBNull.Value ? yedek3 : Convert.ToInt32(reader["YEDEK3"]),
                            YEDEK4 = reader["YEDEK4"] == DBNull.Value ? yedek4 : Convert.ToInt32(reader["YEDEK4"]),
                            YEDEK5 = reader["YEDEK5"] == DBNull.Value ? yedek5 : (float?)Convert.ToSingle(reader["YEDEK5"]),
                            YEDEK6 = reader["YEDEK6"] == DBNull.Value ? yedek6 : (float?)Convert.ToSingle(reader["YEDEK6"]),
                            YEDEK7 = reader["YEDEK7"] == DBNull.Value ? yedek8 : (DateTime?)reader["YEDEK7"],
                            YEDEK8 = reader["YEDEK8"] == DBNull.Value ? yedek8 : (DateTime?)reader["YEDEK8"],
                            YEDEK9 = reader["YEDEK9"] == DBNull.Value ? null : reader["YEDEK9"].ToString().ConvertToTurkish(),
                            YEDEK10 = reader["YEDEK10"] == DBNull.Value ? null : reader["YEDEK10"].ToString().ConvertToTurkish(),
                            FATIRS_NO = reader["FATIRS_NO"] == DBNull.Value ? null : reader["FATIRS_NO"].ToString(),
                            GIB_FATIRS_NO = reader["GIB_FATIRS_NO"].ToString(),
                            RESPONSECODE = reader["RESPONSECODE"] == DBNull.Value ? yedek3 : Convert.ToInt32(reader["RESPONSECODE"]),
                            SENDERNAME = reader["SENDERNAME"] == DBNull.Value ? null : reader["SENDERNAME"].ToString(),
                            SENDERVNO = reader["SENDERVNO"] == DBNull.Value ? null : reader["SENDERVNO"].ToString(),
                            UUID = reader["UUID"] == DBNull.Value ? null : reader["UUID"].ToString(),
                            YANITZARFID = reader["YANITZARFID"] == DBNull.Value ? null : reader["YANITZARFID"].ToString(),
                            YEDEK11 = reader["YEDEK11"] == DBNull.Value ? null : reader["YEDEK11"].ToString().ConvertToTurkish()
                        };

                        result.Add(efatura);
                    }

                    reader.Close();
                }
                return result.ToArray();
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
        }

        /// <summary>
        /// Only INCKEYNO, ZARFID, ZARFTIP and TIP are filled. The int branch code is bound as an
        /// Int16 parameter.
        /// </summary>
        public TBLEFATZARF[] GetToBeMigratedEnvelopes(DateTime startDateTime, DateTime endDateTime, int branchCode)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = new List<TBLEFATZARF>();
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetToBeMigratedEnvelopes;
                    var subeKoduParam = cmd.CreateParameter();
                    subeKoduParam.ParameterName = "SUBEKODU";
                    subeKoduParam.DbType = System.Data.DbType.Int16;
                    subeKoduParam.Value = branchCode;
                    cmd.Parameters.Add(subeKoduParam);
                    var startDateParam = cmd.CreateParameter();
                    startDateParam.ParameterName = "STARTDATE";
                    startDateParam.DbType = System.Data.DbType.DateTime;
                    startDateParam.Value = startDateTime;
                    cmd.Parameters.Add(startDateParam);
                    var endDateParam = cmd.CreateParameter();
                    endDateParam.ParameterName = "ENDDATE";
                    endDateParam.DbType = System.Data.DbType.DateTime;
                    endDateParam.Value = endDateTime;
                    cmd.Parameters.Add(endDateParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        var envelope = new TBLEFATZARF
                        {
                            INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]),
                            ZARFID = reader["ZARFID"].ToString(),
                            ZARFTIP = Convert.ToByte(reader["ZARFTIP"]),
                            TIP = Convert.ToByte(reader["TIP"])
                        };

                        result.Add(envelope);
                    }

                    reader.Close();
                }

                return result.ToArray();
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetToBeMigratedEnvelopes:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Migrates tblefatura envelope to tblefatzarf table
        /// </summary>
        /// <param name="zarfId"></param>
        /// <param name="zippedBytes"></param>
        public void MigrateXmlVeri(String zarfId, byte[] zippedBytes)
        {
            // The zipped bytes are bound as Binary and written for the given ZARFID. Failures are
            // logged and not rethrown.
            System.Data.Common.DbConnection fooConn = null;
            try
            {
                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.MigrateZarf;
                    var zarfIdParam = cmd.CreateParameter();
                    zarfIdParam.ParameterName = "ZARFID";
                    zarfIdParam.DbType = System.Data.DbType.String;
                    zarfIdParam.Value = zarfId;
                    cmd.Parameters.Add(zarfIdParam);
                    var xmlBytesParam = cmd.CreateParameter();
                    xmlBytesParam.ParameterName = "XMLBYTES";
                    xmlBytesParam.DbType = System.Data.DbType.Binary;
                    xmlBytesParam.Value = zippedBytes;
                    cmd.Parameters.Add(xmlBytesParam);

                    FixCommand(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on MigrateXmlVeri:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }

        }

        /// <summary>
        /// Prepares a previous envelope to be sent again
        /// </summary>
        /// <param name="zarfInckeyNo"></param>
        /// <param name="efaturas"></param>
        public void PrepareResendEnvelope(int zarfInckeyNo, TBLEFATURA[] efaturas)
        {
            // An empty array returns before any connection is opened, so the envelope row is kept.
            // A null array throws ArgumentNullException from Any.
            if (!efaturas.Any()) return;
            var efaturaInckeyNos = string.Join(",", efaturas.Select(t => t.INCKEYNO));
            // The envelope id is taken from the first invoice only, so every invoice passed in is
            // expected to carry the same ZARFID. It is read from the objects, not from the rows
            // that the loop below sets to NULL.
            var zarfId = efaturas.First().ZARFID;
            using (var conn = CreateConnection())
            {
                conn.Open();
                // All four statements share one ReadCommitted transaction. The invoices, the
                // TBLEFATMAS rows, the response rows and the envelope row are reset together. On
                // any error they are rolled back together before the exception is logged and
                // rethrown.
                using (var tran = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        foreach (var efatura in efaturas)
                        {
                            var cmd = conn.CreateCommand();
                            cmd.Transaction = tran;
                            // Each invoice gets its XMLVERI from the passed object and loses its
                            // ZARFID. It is also set to DURUM=1 with YEDEK12='R'.
                            cmd.CommandText = "UPDATE {0}TBLEFATURA SET XMLVERI=@XMLVERI,ZARFID=NULL,DURUM=1,YEDEK12='R' WHERE INCKEYNO=@INCKEYNO";
                            var xmlVeriParam = cmd.CreateParameter();
                            xmlVeriParam.ParameterName = "XMLVERI";
                            xmlVeriParam.DbType = System.Data.DbType.String;
                            xmlVeriParam.Value = efatura.XMLVERI;
                            cmd.Parameters.Add(xmlVeriParam);
                            var inckeyNoParam = cmd.CreateParameter();
                            inckeyNoParam.ParameterName = "INCKEYNO";
                            inckeyNoParam.DbType = System.Data.DbType.Int32;
                            inckeyNoParam.Value = efatura.INCKEYNO;
                            cmd.Parameters.Add(inckeyNoParam);
                            FixCommand(cmd);
                            cmd.ExecuteNonQuery();
                        }

                        var maasCmd = conn.CreateCommand();
                        maasCmd.Transaction = tran;
                        // Passing "{0}" as the first format argument writes the literal {0} back
                        // into the text, so this statement carries into FixCommand the same
                        // placeholder as the parameterized ones. The ids are joined text, not
                        // parameters: invoices 12 and 15 give "IN (12,15)".
                        maasCmd.CommandText = string.Format("UPDATE {0}TBLEFATMAS SET DURUM=1 WHERE EFATINCKEYNO IN ({1})", "{0}", efaturaInckeyNos);
                        FixCommand(maasCmd);
                        maasCmd.ExecuteNonQuery();

                        var cmd2 = conn.CreateCommand();
                        cmd2.Transaction = tran;
                        cmd2.CommandText = "DELETE FROM {0}TBLEFATYANIT WHERE ZARFID=@ZARFID OR REFZARFID=@REFZARFID";
                        var zarfIdParam = cmd2.CreateParameter();
                        zarfIdParam.ParameterName = "ZARFID";
                        zarfIdParam.DbType = System.Data.DbType.String;
                        // A null ZARFID is bound as an empty string rather than DBNull. The same
                        // value goes to both ZARFID and REFZARFID.
                        zarfIdParam.Value = zarfId ?? string.Empty;
                        cmd2.Parameters.Add(zarfIdParam);
                        var refZarfIdParam = cmd2.CreateParameter();
                        refZarfIdParam.ParameterName = "REFZARFID";
                        refZarfIdParam.DbType = System.Data.DbType.String;
                        refZarfIdParam.Value = zarfId ?? string.Empty;
                        cmd2.Parameters.Add(refZarfIdParam);
                        FixCommand(cmd2);
                        cmd2.ExecuteNonQuery();

                        var cmd3 = conn.CreateCommand();
                        cmd3.Transaction = tran;
                        // The same {0} pass-through is used here. The envelope key is formatted
                        // into the text as a number, e.g. "INCKEYNO=42".
                        cmd3.CommandText = string.Format("DELETE FROM {0}TBLEFATZARF WHERE INCKEYNO={1}", "{0}", zarfInckeyNo);
                        FixCommand(cmd3);
                        cmd3.ExecuteNonQuery();
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        EFaturaRepository.InsertLog(string.Format("Error on ResendEnvelope:{0}-{1}", zarfId, ex));
                        throw;
                    }
                    finally
                    {
                        if (conn.State == System.Data.ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
            }


        }

        [ComVisible(false)]
        private void CheckZarfSize(TBLEFATZARF zarf)
        {

            var zipFilePath = string.Empty;
            try
            {
                // A Guid in the name gives each call its own file in the temp folder, e.g.
                // efatura_<guid>.zip. FileMode.CreateNew creates it empty and fails if the name is
                // already taken.
                zipFilePath = Path.Combine(Path.GetTempPath(), string.Format("efatura_{0}.zip", Guid.NewGuid()));
                if (File.Exists(zipFilePath))
                    File.Delete(zipFilePath);
                using (var fs = new FileStream(zipFilePath, FileMode.CreateNew))
                {
                }
            }
            catch (Exception)
            {
                // Any failure above, whether getting the path, deleting or creating, falls back to
                // GetTempFileName. That call also creates a unique empty file, so the zip step
                // below always has a path to write to.
                zipFilePath = Path.GetTempFileName();
            }

            try
            {
                // The XML is encoded as UTF-8 before zipping, so the measured size is that of the
                // compressed UTF-8 text.
                using (var ms1 = new MemoryStream(Encoding.UTF8.GetBytes(zarf.ConvertXmlBytesToXmlVeri())))
                {
                    // FileMode.Create truncates the empty file made above and writes the zip over
                    // it.
                    using (var fs = new FileStream(zipFilePath, FileMode.Create))
                    {
                        using (var zip = new ZipFile())
                        {
                            // The entry is named after the zip file with .zip swapped for .xml,
                            // e.g. efatura_<guid>.xml. With the GetTempFileName fallback there is
                            // no .zip in the name, so the entry keeps the .tmp name.
                            zip.AddEntry((new FileInfo(zipFilePath)).Name.Replace(".zip", ".xml"), ms1);
                            zip.Save(fs);
                        }
                    }
                }
            }
            catch
            {
            }
            // The size is read from disk after the ZipFile and FileStream are disposed, so the zip
            // has been fully written out by then.
            var zipFileSize = new FileInfo(zipFilePath).Length;
            // The zip is removed once its size is read, whether it passes or not; a failed delete is ignored.
            try
            {
                File.Delete(zipFilePath);
            }
            catch
            {
            }
            // 5242880 is 5 × 1024 × 1024 bytes. The limit applies to the whole zip file, headers
            // included, and uses >=, so a zip of exactly 5,242,880 bytes is already rejected.
            if (zipFileSize >= 5242880) throw new Exception(string.Format("Zarf boyutu({0}bytes) 5MB sınırını geçtiğinden oluşturulamadı. Zarf içerisindeki fatura sayısını azaltarak tekrar deneyiniz", zipFileSize));

        }

        /// <summary>
        /// Looks up by UUID using refZarfId together with TIP. Only KAYITTARIHI and
        /// GUNCELLEMETARIHI are filled, each DateTime.MinValue when DBNull, and the last row wins.
        /// </summary>
        [ComVisible(false)]
        public TBLEFATZARF GetEnvelopeFromApplicationResponse(string refZarfId, int branchCode, int tip)
        {
            System.Data.Common.DbConnection fooConn = null;
            var result = new TBLEFATZARF();
            try
            {

                if ((fooConn = CreateConnection()) != null)
                {
                    fooConn.Open();
                    var cmd = fooConn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetEnvelopeInsertDateByUuid;
                    var IdParam = cmd.CreateParameter();
                    IdParam.ParameterName = "UUID";
                    IdParam.DbType = System.Data.DbType.String;
                    IdParam.Value = refZarfId;
                    cmd.Parameters.Add(IdParam);

                    var TipParam = cmd.CreateParameter();
                    TipParam.ParameterName = "TIP";
                    TipParam.DbType = System.Data.DbType.Int16;
                    TipParam.Value = tip;
                    cmd.Parameters.Add(TipParam);
                    FixCommand(cmd);

                    var reader = cmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        result.KAYITTARIHI = ((reader["KAYITTARIHI"] == DBNull.Value) ? DateTime.MinValue : ((DateTime?)reader["KAYITTARIHI"]));
                        result.GUNCELLEMETARIHI = ((reader["GUNCELLEMETARIHI"] == DBNull.Value) ? DateTime.MinValue : ((DateTime?)reader["GUNCELLEMETARIHI"]));
                    }

                    reader.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    EFaturaRepository.InsertLog(string.Format("Error on GetEnvelopeFromApplicationResponse:{0}", ex));
                }
            }
            finally
            {
                if (fooConn != null && fooConn.State == System.Data.ConnectionState.Open)
                {
                    fooConn.Close();
                }
            }
            return result;
        }
        #endregion
    }
}
