/*
 * Serves Project records by two routes: the list read builds a SQL select from the Project model
 * and runs it over a plain database connection, while the by-id read, insert, update and delete go
 * through a NetOpenX50 Proje COM object created from Auth.NKernel and Auth.NSirket. The by-id,
 * update and delete paths find the record the same way. They open with a PROJE_KODU filter, move
 * to the first row, and act only if both reads succeed. Any exception is reported as
 * ErrorCode.UnableToEstablishSqlConnection, and each COM object is handed to DisposeComObject in a
 * finally block.
 */
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using static NetOpenX.Rest.Core.Helper.ErrorHelper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Core.Models.OAuth;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static NetOpenX.Rest.Core.Helper.QueryWhiteList;
using stypeNum = NetOpenX.Rest.Core.Helper.QueryWhiteList.sqlTypeOfNum;
using stypeStr = NetOpenX.Rest.Core.Helper.QueryWhiteList.sqlTypeOfString;
using stypeNet = NetOpenX.Rest.Core.Helper.QueryWhiteList.dorlevelTypeOfTable;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using NetOpenX.Rest.Model.Custom;

namespace NetOpenX.Rest.Dorlevel
{
    public class ProjeBll : BaseBll<Project>, IBaseBll<Project>
    {
        public ProjeBll(TaskParams prms) : base(prms) { }
        /// <summary>
        /// The generated count query and select query are sent as one batch joined by ';', so the
        /// DataSet's first table holds the total and the second, when present, holds the rows. The
        /// returned count is that total, not the number of rows added to tRet.
        /// </summary>
        public TSelectData<Project> GetInternal()
        {
            List<Project> tRet = new List<Project>();
            Conn cnn = null;
            try
            {
                cnn = GetConnection();

                Query.GenerateSelectQuery(typeof(Project), "");
                int count;
                using (DataSet ds = cnn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                    if (ds.Tables.Count > 1)
                    {
                        foreach (DataRow dr in ds.Tables[1].Rows)
                        {
                            Project ret = new Project();
                            ret.ToJson(dr);
                            // Only rows for which isAssigned holds after ToJson are returned.
                            if (ret.isAssigned()) tRet.Add(ret);
                        }
                    }
                }

                return new TSelectData<Project>(tRet, Query.qpm, count);
            }
            catch (Exception ex)
            {
                return new TSelectData<Project>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {

                if (cnn.isAssigned()) cnn.Dispose();
            }
        }
        public TResult<Project> GetInternalById()
        {
            NetOpenX50.Proje com = null;
            
            try
            {

                com = Auth.NKernel.yeniProje(Auth.NSirket);

                Project tRet = new Project();

                // Id is turned into text with string.Concat, so null gives an empty string, and
                // single quotes are doubled before it is embedded; for example Id O'NE becomes
                // PROJE_KODU='O''NE'. otAc opens the filtered set and otIlk moves to its first
                // record.
                if (com.kayitOku(NetOpenX50.TOkumaTipi.otAc, string.Format(@"PROJE_KODU='{0}'", string.Concat(Id).Replace("'", "''"))))
                {
                    if (com.kayitOku(NetOpenX50.TOkumaTipi.otIlk, ""))
                    {
                        tRet.ToJson(com);
                        return new TResult<Project>(tRet, Query.qpm);
                    }

                }
                // A missing record yields a null payload with IsSuccessful false rather than an
                // exception.
                return new TResult<Project>(null, Query.qpm)
                {
                    IsSuccessful = false
                };
            }
            catch (Exception ex)
            {
                return new TResult<Project>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {
                // Runs on every exit path, including the not-found return, so the COM object is
                // handed to DisposeComObject whatever happens.
                DisposeComObject(com);
            }
        }
        public TResult<Project> PostInternal()
        {
            NetOpenX50.Proje com = null;
            try
            {
                com = Auth.NKernel.yeniProje(Auth.NSirket);
                // When UseTrans is set, the COM object's own TransactSupport is switched off
                // before any work is done.
                if (UseTrans) com.TransactSupport = false;
                // Fields are copied into the COM object first, and kayitYeni then saves them as a
                // new record. The response is read back from the COM object after the save.
                Data.ToCom(ref com);
                
                com.kayitYeni();

                Project ret = new Project();
                ret.ToJson(com);
                return new TResult<Project>(ret, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<Project>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {
                DisposeComObject(com);
            }
        }
        public TResult<Project> PutInternal()
        {
            NetOpenX50.Proje com = null;
            try
            {
                com = Auth.NKernel.yeniProje(Auth.NSirket);
                if (UseTrans) com.TransactSupport = false;
                
                // An update needs the record to be found first, using the same quoted PROJE_KODU
                // filter as GetInternalById. Otherwise nothing is changed and IsSuccessful is
                // false.
                if (!com.kayitOku(NetOpenX50.TOkumaTipi.otAc, string.Format(@"PROJE_KODU='{0}'", string.Concat(Id).Replace("'", "''")))
                    || !com.kayitOku(NetOpenX50.TOkumaTipi.otIlk, ""))
                    return new TResult<Project>(null, Query.qpm) { IsSuccessful = false };

                // ToComUpdated writes the incoming data onto the loaded record before kayitDuzelt
                // saves it.
                Data.ToComUpdated(ref com);
                
                com.kayitDuzelt();

                Project ret = new Project();
                ret.ToJson(com);
                return new TResult<Project>(ret, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<Project>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {
                DisposeComObject(com);
            }
        }
        public TResult<string> DeleteInternal()
        {
            NetOpenX50.Proje com = null;
            try
            {
                com = Auth.NKernel.yeniProje(Auth.NSirket);
                if (UseTrans) com.TransactSupport = false;
                // Delete follows the same find-then-act order, and success returns an empty string
                // as Data.
                if (!com.kayitOku(NetOpenX50.TOkumaTipi.otAc, string.Format(@"PROJE_KODU='{0}'", string.Concat(Id).Replace("'", "''")))
                    || !com.kayitOku(NetOpenX50.TOkumaTipi.otIlk, ""))
                    return new TResult<string>() { IsSuccessful = false };
                com.kayitSil();
                return new TResult<string>() { Data = "" };
                
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorCode.UnableToEstablishSqlConnection, ex);
            }
            finally
            {
                DisposeComObject(com);
            }
        }
    }
}
