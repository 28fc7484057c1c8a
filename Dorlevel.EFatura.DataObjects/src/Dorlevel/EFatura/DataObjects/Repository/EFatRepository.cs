using System;
using System.Data.SqlClient;
using System.Data;
using Dorlevel.EFatura.DataObjects.Entity;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    [ComVisible(true)]
    public class EFatRepository : BaseRepository
    {

        /// <summary>
        /// Inserts one invoice, runs its external SQL in the same ReadCommitted transaction, then
        /// returns the generated key. On failure everything is rolled back and the exception
        /// rethrown; efatura.INCKEYNO may already hold the rolled-back key at that point.
        /// </summary>
        public int Save(TBLEFATURA efatura)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                using (DbTransaction transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        DbCommand cmd = connection.CreateCommand();
                        cmd.Transaction = transaction;
                        cmd.CommandText = SqlStrings.InsertEFatura;


                        // The returned parameter is the one that carries INCKEYNO back after the
                        // insert.
                        DbParameter oPar = efatura.CreateParameters(cmd, "INCKEYNO", "KeepXmlVeri");
                        FixCommand(cmd, false);

                        cmd.ExecuteNonQuery();
                        int inckeyno = 0;
                        // A value that does not parse as an integer leaves 0. That 0 is then
                        // stored on efatura and returned.
                        int.TryParse(oPar.Value.ToString(), out inckeyno);
                        efatura.INCKEYNO = inckeyno;

                        // Runs before Commit so its statements share the invoice's transaction.
                        ExecuteExternalSqls(cmd, efatura);
                        transaction.Commit();

                        return efatura.INCKEYNO;

                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open)
                            connection.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Saves the invoice and one header hierarchy atomically. The invoice goes first because
        /// its key becomes efatMas.EFATINCKEYNO. The header rows reuse cmd and so run in the same
        /// transaction, which means a failure anywhere also rolls back the invoice.
        /// </summary>
        public int SaveWithMas(TBLEFATURA efatura, TBLEFATMAS efatMas)
        {
            using (DbConnection connection = CreateConnection())
            {
                connection.Open();
                using (DbTransaction transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        DbCommand cmd = connection.CreateCommand();
                        cmd.Transaction = transaction;

                        cmd.CommandText = SqlStrings.InsertEFatura;
                        DbParameter oPar = efatura.CreateParameters(cmd, "INCKEYNO", "KeepXmlVeri");
                        FixCommand(cmd, false);
                        cmd.ExecuteNonQuery();

                        int inckeyno = 0;
                        int.TryParse(oPar.Value.ToString(), out inckeyno);

                        efatura.INCKEYNO = inckeyno;
                        efatMas.EFATINCKEYNO = efatura.INCKEYNO;


                        // A fresh repository on every call, so only this efatMas is queued and
                        // nothing left over from an earlier call is inserted.
                        EFatMasRepository efatmasRepo = new EFatMasRepository();
                        efatmasRepo.AddEFatMas(efatMas);
                        efatmasRepo.SaveWithTransaction(cmd);

                        // External SQL for the invoice runs after the header rows and before
                        // Commit.
                        ExecuteExternalSqls(cmd, efatura);
                        transaction.Commit();
                        return efatura.INCKEYNO;
                       
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        if (connection.State == ConnectionState.Open) connection.Close();
                    }
                }
            }
        }


	    /// <summary>
	    /// Reads the invoice with the given key, outside any transaction. Returns null when no row
	    /// matches. When several rows come back, each overwrites the previous one and the last one
	    /// is returned.
	    /// </summary>
	    public TBLEFATURA GetInvoice(int inckeyno)
        {
            // These typed null locals give each conditional below a nullable result type. A bare
            // null against an int or DateTime branch would not compile.
            int? inckeyvalue = null;
            float? floatValue = null;
            DateTime? datenullvalue = null;
            TBLEFATURA result = null;
            using (DbConnection connection = CreateConnection())
            {
                try
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText = SqlStrings.GetInvoice;

                    DbParameter inckeyParameter = cmd.CreateParameter();
                    inckeyParameter.ParameterName = "INCKEYNO";
                    inckeyParameter.DbType = DbType.Int32;
                    inckeyParameter.Value = inckeyno;
                    cmd.Parameters.Add(inckeyParameter);
                    FixCommand(cmd, false);


                  

                    // CloseConnection makes dr.Close also close the connection, so the finally
                    // block finds it already closed. If Read or a conversion throws, dr is left
                    // open, but the finally block still closes the connection.
                    DbDataReader dr=  cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        TBLEFATURA efatura = new TBLEFATURA();

                        efatura.INCKEYNO = Convert.ToInt32(dr["INCKEYNO"]);
                        efatura.SUBE_KODU = Convert.ToInt16(dr["SUBE_KODU"]);
                        // DBNull.ToString returns an empty string, so ZARFID, FTIRSIP and
                        // GIB_FATIRS_NO come back as empty text, never null.
                        efatura.ZARFID = dr["ZARFID"].ToString();
                        efatura.CARI_KODU = dr["CARI_KODU"] == DBNull.Value ? null : dr["CARI_KODU"].ToString().ConvertToTurkish();
                        // TARIH must be non-null in the row; casting DBNull to DateTime throws
                        // InvalidCastException.
                        efatura.TARIH = (DateTime)dr["TARIH"];
                        efatura.GUNCELLEMETARIHI = dr["GUNCELLEMETARIHI"] == DBNull.Value ? datenullvalue : (DateTime?)dr["GUNCELLEMETARIHI"];
                        efatura.FTIRSIP = dr["FTIRSIP"].ToString();
                        efatura.XMLVERI = dr["XMLVERI"].ToString().ConvertToTurkish().Trim();
                        efatura.DURUM = Convert.ToByte(dr["DURUM"]);
                        efatura.KAYITYAPANKUL = dr["KAYITYAPANKUL"] == DBNull.Value ? null : dr["KAYITYAPANKUL"].ToString().ConvertToTurkish();
                       
                       
                        // A missing KAYITTARIHI becomes DateTime.MinValue rather than null.
                        // Callers test for that value, not for null.
                        efatura.KAYITTARIHI = dr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue: (DateTime)dr["KAYITTARIHI"];
                        efatura.DUZELTMEYAPANKUL =  dr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : dr["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
                        efatura.DUZELTMETARIHI = dr["DUZELTMETARIHI"] == DBNull.Value ? datenullvalue : (DateTime?)dr["DUZELTMETARIHI"];
                        efatura.YEDEK1 = dr["YEDEK1"] == DBNull.Value ? null : dr["YEDEK1"].ToString().ConvertToTurkish();
                        efatura.YEDEK2 = dr["YEDEK2"] == DBNull.Value ? null : dr["YEDEK2"].ToString().ConvertToTurkish();
                        efatura.YEDEK3 = dr["YEDEK3"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["YEDEK3"]);
                        efatura.YEDEK4 = dr["YEDEK4"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["YEDEK4"]);
                        efatura.YEDEK5 = dr["YEDEK5"] == DBNull.Value ? floatValue : Convert.ToSingle(dr["YEDEK5"]);
                        efatura.YEDEK6 = dr["YEDEK6"] == DBNull.Value ? floatValue : Convert.ToSingle(dr["YEDEK6"]);
                        efatura.YEDEK7 = dr["YEDEK7"] == DBNull.Value ? datenullvalue : (DateTime?)dr["YEDEK7"];
                        efatura.YEDEK8 = dr["YEDEK8"] == DBNull.Value ? datenullvalue : (DateTime?)dr["YEDEK8"];
                        efatura.YEDEK9 = dr["YEDEK9"] == DBNull.Value ? null : dr["YEDEK9"].ToString().ConvertToTurkish();
                        efatura.YEDEK10 = dr["YEDEK10"] == DBNull.Value ? null : dr["YEDEK10"].ToString().ConvertToTurkish();
                        efatura.FATIRS_NO = dr["FATIRS_NO"] == DBNull.Value ? null : dr["FATIRS_NO"].ToString();
                        efatura.GIB_FATIRS_NO = dr["GIB_FATIRS_NO"].ToString();
                        efatura.RESPONSECODE = dr["RESPONSECODE"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["RESPONSECODE"]);
                        efatura.SENDERNAME = dr["SENDERNAME"] == DBNull.Value ? null : dr["SENDERNAME"].ToString();
                        efatura.SENDERVNO = dr["SENDERVNO"] == DBNull.Value ? null : dr["SENDERVNO"].ToString();
                        efatura.UUID = dr["UUID"] == DBNull.Value ? null : dr["UUID"].ToString();
                        efatura.YANITZARFID = dr["YANITZARFID"] == DBNull.Value ? null : dr["YANITZARFID"].ToString();
                        efatura.YEDEK11 = dr["YEDEK11"] == DBNull.Value ? null : dr["YEDEK11"].ToString().ConvertToTurkish();

                        result = efatura;
                    }

                    dr.Close();

                }
                finally
                {
                    if(connection.State==ConnectionState.Open)
                    connection.Close();
                }

                return result;
            }


         

        }

        /// <summary>
        /// UUID ve Sube koduna göre sorgulanan faturamızı dönderir
        /// </summary>
        [ComVisible(false)]
        public TBLEFATURA GetInvoiceByUUIDAndBranchCode(string UUID,short branchCode)
        {
            // Matches on UUID and branch code together. Returns null when nothing matches and the
            // last row read when several do. Not exposed to COM.
            int? inckeyvalue = null;
            float? floatValue = null;
            DateTime? datenullvalue = null;
            
            TBLEFATURA efatura = null;
            using (DbConnection connection = CreateConnection())
            {
                try
                {
                    connection.Open();
                    DbCommand cmd = connection.CreateCommand();
                    cmd.CommandText =  SqlStrings.GetInvoiceByUUIDAndBranchCode;

                    DbParameter UUIDParameter = cmd.CreateParameter();
                    UUIDParameter.ParameterName = "UUID";
                    UUIDParameter.DbType = DbType.String;
                    UUIDParameter.Value = UUID;
                    cmd.Parameters.Add(UUIDParameter);


                    DbParameter branchCodeParameter = cmd.CreateParameter();
                    branchCodeParameter.ParameterName = "SUBE_KODU";
                    // The branch code is sent as Int16, the same width as the short argument and
                    // the SUBE_KODU value read back.
                    branchCodeParameter.DbType = DbType.Int16;
                    branchCodeParameter.Value = branchCode;
                    cmd.Parameters.Add(branchCodeParameter);

                    FixCommand(cmd, false);




                    DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (dr.Read())
                    {
                        // Each row read replaces efatura, so the value returned is that of the
                        // last row.
                        efatura = new TBLEFATURA();

                        // This column mapping repeats the one in GetInvoice, so a column change
                        // must be made in both readers.
                        efatura.INCKEYNO = Convert.ToInt32(dr["INCKEYNO"]);
                        efatura.SUBE_KODU = Convert.ToInt16(dr["SUBE_KODU"]);
                        efatura.ZARFID = dr["ZARFID"].ToString();
                        efatura.CARI_KODU = dr["CARI_KODU"] == DBNull.Value ? null : dr["CARI_KODU"].ToString().ConvertToTurkish();
                        efatura.TARIH = (DateTime)dr["TARIH"];
                        efatura.GUNCELLEMETARIHI = dr["GUNCELLEMETARIHI"] == DBNull.Value ? datenullvalue : (DateTime?)dr["GUNCELLEMETARIHI"];
                        efatura.FTIRSIP = dr["FTIRSIP"].ToString();
                        efatura.XMLVERI = dr["XMLVERI"].ToString().ConvertToTurkish().Trim();
                        efatura.DURUM = Convert.ToByte(dr["DURUM"]);
                        efatura.KAYITYAPANKUL = dr["KAYITYAPANKUL"] == DBNull.Value ? null : dr["KAYITYAPANKUL"].ToString().ConvertToTurkish();


                        efatura.KAYITTARIHI = dr["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)dr["KAYITTARIHI"];
                        efatura.DUZELTMEYAPANKUL = dr["DUZELTMEYAPANKUL"] == DBNull.Value ? null : dr["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
                        efatura.DUZELTMETARIHI = dr["DUZELTMETARIHI"] == DBNull.Value ? datenullvalue : (DateTime?)dr["DUZELTMETARIHI"];
                        efatura.YEDEK1 = dr["YEDEK1"] == DBNull.Value ? null : dr["YEDEK1"].ToString().ConvertToTurkish();
                        efatura.YEDEK2 = dr["YEDEK2"] == DBNull.Value ? null : dr["YEDEK2"].ToString().ConvertToTurkish();
                        efatura.YEDEK3 = dr["YEDEK3"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["YEDEK3"]);
                        efatura.YEDEK4 = dr["YEDEK4"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["YEDEK4"]);
                        efatura.YEDEK5 = dr["YEDEK5"] == DBNull.Value ? floatValue : Convert.ToSingle(dr["YEDEK5"]);
                        efatura.YEDEK6 = dr["YEDEK6"] == DBNull.Value ? floatValue : Convert.ToSingle(dr["YEDEK6"]);
                        efatura.YEDEK7 = dr["YEDEK7"] == DBNull.Value ? datenullvalue : (DateTime?)dr["YEDEK7"];
                        efatura.YEDEK8 = dr["YEDEK8"] == DBNull.Value ? datenullvalue : (DateTime?)dr["YEDEK8"];
                        efatura.YEDEK9 = dr["YEDEK9"] == DBNull.Value ? null : dr["YEDEK9"].ToString().ConvertToTurkish();
                        efatura.YEDEK10 = dr["YEDEK10"] == DBNull.Value ? null : dr["YEDEK10"].ToString().ConvertToTurkish();
                        efatura.FATIRS_NO = dr["FATIRS_NO"] == DBNull.Value ? null : dr["FATIRS_NO"].ToString();
                        efatura.GIB_FATIRS_NO = dr["GIB_FATIRS_NO"].ToString();
                        efatura.RESPONSECODE = dr["RESPONSECODE"] == DBNull.Value ? inckeyvalue : Convert.ToInt32(dr["RESPONSECODE"]);
                        efatura.SENDERNAME = dr["SENDERNAME"] == DBNull.Value ? null : dr["SENDERNAME"].ToString();
                        efatura.SENDERVNO = dr["SENDERVNO"] == DBNull.Value ? null : dr["SENDERVNO"].ToString();
                        efatura.UUID = dr["UUID"] == DBNull.Value ? null : dr["UUID"].ToString();
                        efatura.YANITZARFID = dr["YANITZARFID"] == DBNull.Value ? null : dr["YANITZARFID"].ToString();
                        efatura.YEDEK11 = dr["YEDEK11"] == DBNull.Value ? null : dr["YEDEK11"].ToString().ConvertToTurkish();
                    }

                    dr.Close();

                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                        connection.Close();
                }
            }

            // Returned after the using block has disposed the connection; it is null when no row
            // matched.
            return efatura;


        }

    }
}
