using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Dorlevel.EFatura.DataObjects.Repository
{
	/// <summary>
	/// Public members are exposed to COM clients, except where a member opts out with its own
	/// ComVisible(false).
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	/// <summary>
	/// EFatYanit DataAccess class
	/// </summary>
	public class EFatYanitRepository : BaseRepository
	{
		/// <summary>
		/// Inserts the record and returns its new key, which is also written back to INCKEYNO. The
		/// insert and ExecuteExternalSqls share one ReadCommitted transaction. If either throws,
		/// both are rolled back and the exception is rethrown.
		/// </summary>
		public int Save(TBLEFATYANIT efatYanit)
		{
			using (DbConnection dbConnection = CreateConnection())
			{
				dbConnection.Open();
				using (DbTransaction dbTransaction = dbConnection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
				{
					try
					{
						DbCommand dbCommand = dbConnection.CreateCommand();
						dbCommand.Transaction = dbTransaction;
						dbCommand.CommandText = SqlStrings.InsertEFatYanit;
						// INCKEYNO is left out of the insert values and returned through prmKey.
						// KeepXmlVeri is handed to CreateParameters along with it.
						DbParameter prmKey = efatYanit.CreateParameters(dbCommand, "INCKEYNO", "KeepXmlVeri");
						FixCommand(dbCommand);
						dbCommand.ExecuteNonQuery();

						int key = 0;
						// If the returned key value does not parse as an int, key stays 0 and 0 is
						// what gets stored and returned.
						int.TryParse(prmKey.Value.ToString(), out key);
						// The key is set before ExecuteExternalSqls runs, so that call sees the
						// new key of this record.
						efatYanit.INCKEYNO = key;

						ExecuteExternalSqls(dbCommand, efatYanit);
						dbTransaction.Commit();
						return efatYanit.INCKEYNO;
					}
					catch (Exception)
					{
						dbTransaction.Rollback();
						throw;
					}
					finally
					{
						if (dbConnection.State == System.Data.ConnectionState.Open)
							dbConnection.Close();
					}
				}
			}
		}

		/// <summary>
		/// Returns null when no row matches. If several rows match, each one overwrites the last,
		/// so only the final row read is returned.
		/// </summary>
		public TBLEFATYANIT GetByYedek3(int yedek3)
		{
			// These nulls are the fallback values for the nullable columns below.
			int? yedek4_gslt_vki = null;
			float? ypgiden_v = null;
			DateTime? yedek7_opl_bsv_tar = null;
			DateTime? yedek8_dur_deg_tar = null;
			TBLEFATYANIT efatYanit = null;
			using (DbConnection dbConnection = CreateConnection()) {
				try {
					dbConnection.Open();
					DbCommand dbCommand = dbConnection.CreateCommand();
					dbCommand.CommandText = SqlStrings.GetEFatYanitByYedek3;
					DbParameter parameter = dbCommand.CreateParameter();
					parameter.ParameterName = "YEDEK3";
					parameter.DbType = System.Data.DbType.Int32;
					parameter.Value = yedek3;
					dbCommand.Parameters.Add(parameter);
					FixCommand(dbCommand);
					// CloseConnection makes reader.Close() also close the connection. The finally
					// block then only closes it if that did not happen.
					DbDataReader reader = dbCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
					while (reader.Read()) {
						efatYanit = new TBLEFATYANIT();
						// INCKEYNO, TARIH and DURUM are read without a DBNull check, so a NULL in
						// any of them throws here.
						efatYanit.INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]);
						efatYanit.YANITID = reader["YANITID"].ToString();
						efatYanit.TARIH = (DateTime)reader["TARIH"];
						efatYanit.ZARFID = reader["ZARFID"].ToString();
						// XMLVERI is converted and then trimmed, so surrounding whitespace is not
						// kept.
						efatYanit.XMLVERI = reader["XMLVERI"].ToString().ConvertToTurkish().Trim();
						efatYanit.DURUM = Convert.ToInt16(reader["DURUM"]);
						efatYanit.REFZARFID = reader["REFZARFID"].ToString();
						efatYanit.KAYITYAPANKUL = reader["KAYITYAPANKUL"] == DBNull.Value ? null : reader["KAYITYAPANKUL"].ToString().ConvertToTurkish();
						// A missing KAYITTARIHI becomes DateTime.MinValue, not null, so callers
						// can't tell it apart from a real minimum date.
						efatYanit.KAYITTARIHI = reader["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)reader["KAYITTARIHI"];
						efatYanit.DUZELTMEYAPANKUL = reader["DUZELTMEYAPANKUL"] == DBNull.Value ? null : reader["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
						// The optional columns map DBNull to null. Values that are present are
						// converted with ToString, Convert.ToInt32 or a DateTime? cast.
						efatYanit.DUZELTMETARIHI = reader["DUZELTMETARIHI"] == DBNull.Value ? yedek8_dur_deg_tar : (DateTime?)reader["DUZELTMETARIHI"];
						efatYanit.YEDEK1 = reader["YEDEK1"] == DBNull.Value ? null : reader["YEDEK1"].ToString().ConvertToTurkish();
						efatYanit.YEDEK2 = reader["YEDEK2"] == DBNull.Value ? null : reader["YEDEK2"].ToString().ConvertToTurkish();
						efatYanit.YEDEK3 = reader["YEDEK3"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK3"]);
						efatYanit.YEDEK4 = reader["YEDEK4"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK4"]);
						efatYanit.YEDEK5 = reader["YEDEK5"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK5"]);
						efatYanit.YEDEK6 = reader["YEDEK6"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK6"]);
						efatYanit.YEDEK7 = reader["YEDEK7"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK7"];
						efatYanit.YEDEK8 = reader["YEDEK8"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK8"];
						efatYanit.YEDEK9 = reader["YEDEK9"] == DBNull.Value ? null : reader["YEDEK9"].ToString().ConvertToTurkish();
						efatYanit.YEDEK10 = reader["YEDEK10"] == DBNull.Value ? null : reader["YEDEK10"].ToString().ConvertToTurkish();
					}
					reader.Close();
				}
				finally {
					if (dbConnection.State == System.Data.ConnectionState.Open)
						dbConnection.Close();
				}
				return efatYanit;
			}
		}
		
		/// <summary>
		/// Returns null when no row has this YANITID. If several match, the last row read is
		/// returned.
		/// </summary>
		public TBLEFATYANIT GetByYanitId(string yanitId)
		{
			int? yedek4_gslt_vki = null;
			float? ypgiden_v = null;
			DateTime? yedek7_opl_bsv_tar = null;
			DateTime? yedek8_dur_deg_tar = null;
			TBLEFATYANIT efatYanit = null;
			using (DbConnection dbConnection = CreateConnection())
			{
				try
				{
					dbConnection.Open();
					DbCommand dbCommand = dbConnection.CreateCommand();
					dbCommand.CommandText = SqlStrings.GetEFatYanitByYanitId;
					DbParameter parameter = dbCommand.CreateParameter();
					parameter.ParameterName = "YANITID";
					// The id is bound as a DbType.String parameter, not concatenated into the SQL
					// text.
					parameter.DbType = System.Data.DbType.String;
					parameter.Value = yanitId;
					dbCommand.Parameters.Add(parameter);
					FixCommand(dbCommand);
					DbDataReader reader = dbCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
					while (reader.Read())
					{
						efatYanit = new TBLEFATYANIT();
						efatYanit.INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]);
						efatYanit.YANITID = reader["YANITID"].ToString();
						efatYanit.TARIH = (DateTime)reader["TARIH"];
						efatYanit.ZARFID = reader["ZARFID"].ToString();
						efatYanit.XMLVERI = reader["XMLVERI"].ToString().ConvertToTurkish().Trim();
						efatYanit.DURUM = Convert.ToInt16(reader["DURUM"]);
						efatYanit.REFZARFID = reader["REFZARFID"].ToString();
						efatYanit.KAYITYAPANKUL = reader["KAYITYAPANKUL"] == DBNull.Value ? null : reader["KAYITYAPANKUL"].ToString().ConvertToTurkish();
						efatYanit.KAYITTARIHI = reader["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)reader["KAYITTARIHI"];
						efatYanit.DUZELTMEYAPANKUL = reader["DUZELTMEYAPANKUL"] == DBNull.Value ? null : reader["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
						efatYanit.DUZELTMETARIHI = reader["DUZELTMETARIHI"] == DBNull.Value ? yedek8_dur_deg_tar : (DateTime?)reader["DUZELTMETARIHI"];
						efatYanit.YEDEK1 = reader["YEDEK1"] == DBNull.Value ? null : reader["YEDEK1"].ToString().ConvertToTurkish();
						efatYanit.YEDEK2 = reader["YEDEK2"] == DBNull.Value ? null : reader["YEDEK2"].ToString().ConvertToTurkish();
						efatYanit.YEDEK3 = reader["YEDEK3"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK3"]);
						efatYanit.YEDEK4 = reader["YEDEK4"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK4"]);
						efatYanit.YEDEK5 = reader["YEDEK5"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK5"]);
						efatYanit.YEDEK6 = reader["YEDEK6"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK6"]);
						efatYanit.YEDEK7 = reader["YEDEK7"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK7"];
						efatYanit.YEDEK8 = reader["YEDEK8"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK8"];
						efatYanit.YEDEK9 = reader["YEDEK9"] == DBNull.Value ? null : reader["YEDEK9"].ToString().ConvertToTurkish();
						efatYanit.YEDEK10 = reader["YEDEK10"] == DBNull.Value ? null : reader["YEDEK10"].ToString().ConvertToTurkish();
					}
					reader.Close();
				}
				finally
				{
					if (dbConnection.State == System.Data.ConnectionState.Open)
						dbConnection.Close();
				}
				return efatYanit;
			}
		}

		/// <summary>
		/// Kept out of COM, so only .NET callers can use this list-returning lookup.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public List<TBLEFATYANIT> GetByRefZarfId(string refZarfId)
		{
			int? yedek4_gslt_vki = null;
			float? ypgiden_v = null;
			DateTime? yedek7_opl_bsv_tar = null;
			DateTime? yedek8_dur_deg_tar = null;
			// The list is created before the query, so an empty result still returns an empty
			// list.
			List<TBLEFATYANIT> list = new List<TBLEFATYANIT>();
			using (DbConnection dbConnection = CreateConnection())
			{
				try
				{
					dbConnection.Open();
					DbCommand dbCommand = dbConnection.CreateCommand();
					dbCommand.CommandText = SqlStrings.GetEFatYanitByRefZarfId;
					DbParameter parameter = dbCommand.CreateParameter();
					parameter.ParameterName = "REFZARFID";
					parameter.DbType = System.Data.DbType.String;
					parameter.Value = refZarfId;
					dbCommand.Parameters.Add(parameter);
					FixCommand(dbCommand);
					DbDataReader reader = dbCommand.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
					while (reader.Read())
					{
						TBLEFATYANIT efatYanit = new TBLEFATYANIT();
						efatYanit.INCKEYNO = Convert.ToInt32(reader["INCKEYNO"]);
						efatYanit.YANITID = reader["YANITID"].ToString();
						efatYanit.TARIH = (DateTime)reader["TARIH"];
						efatYanit.ZARFID = reader["ZARFID"].ToString();
						efatYanit.XMLVERI = reader["XMLVERI"].ToString().ConvertToTurkish().Trim();
						efatYanit.DURUM = Convert.ToInt16(reader["DURUM"]);
						efatYanit.REFZARFID = reader["REFZARFID"].ToString();
						efatYanit.KAYITYAPANKUL = reader["KAYITYAPANKUL"] == DBNull.Value ? null : reader["KAYITYAPANKUL"].ToString().ConvertToTurkish();
						efatYanit.KAYITTARIHI = reader["KAYITTARIHI"] == DBNull.Value ? DateTime.MinValue : (DateTime)reader["KAYITTARIHI"];
						efatYanit.DUZELTMEYAPANKUL = reader["DUZELTMEYAPANKUL"] == DBNull.Value ? null : reader["DUZELTMEYAPANKUL"].ToString().ConvertToTurkish();
						efatYanit.DUZELTMETARIHI = reader["DUZELTMETARIHI"] == DBNull.Value ? yedek8_dur_deg_tar : (DateTime?)reader["DUZELTMETARIHI"];
						efatYanit.YEDEK1 = reader["YEDEK1"] == DBNull.Value ? null : reader["YEDEK1"].ToString().ConvertToTurkish();
						efatYanit.YEDEK2 = reader["YEDEK2"] == DBNull.Value ? null : reader["YEDEK2"].ToString().ConvertToTurkish();
						efatYanit.YEDEK3 = reader["YEDEK3"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK3"]);
						efatYanit.YEDEK4 = reader["YEDEK4"] == DBNull.Value ? yedek4_gslt_vki : Convert.ToInt32(reader["YEDEK4"]);
						efatYanit.YEDEK5 = reader["YEDEK5"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK5"]);
						efatYanit.YEDEK6 = reader["YEDEK6"] == DBNull.Value ? ypgiden_v : Convert.ToSingle(reader["YEDEK6"]);
						efatYanit.YEDEK7 = reader["YEDEK7"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK7"];
						efatYanit.YEDEK8 = reader["YEDEK8"] == DBNull.Value ? yedek7_opl_bsv_tar : (DateTime?)reader["YEDEK8"];
						efatYanit.YEDEK9 = reader["YEDEK9"] == DBNull.Value ? null : reader["YEDEK9"].ToString().ConvertToTurkish();
						efatYanit.YEDEK10 = reader["YEDEK10"] == DBNull.Value ? null : reader["YEDEK10"].ToString().ConvertToTurkish();
						// A new object is built for each row, so entries in the list never share
						// state.
						list.Add(efatYanit);
					}
					reader.Close();
				}
				finally
				{
					if (dbConnection.State == System.Data.ConnectionState.Open)
						dbConnection.Close();
				}
				return list;
			}
		}
	}
}
