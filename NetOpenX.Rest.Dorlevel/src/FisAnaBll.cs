/*
 * Serves requests for GLSlips records. Each record has a Details list of GLSlipLines, and each
 * line's Additional holds a GLSlipLines2. Listing reads SQL through a Conn and, when full
 * expansion is requested, runs one more query per slip and one per line. Single reads, inserts and
 * deletes go through a FisAna COM object and its FisAnaDetay and FisAnaDetayEk children.
 * CreateGLSlips is shared by the read and insert paths to copy a COM slip and its lines into a
 * GLSlips. GetParam turns the request into the month and slip id that single reads and deletes
 * use. COM children are released before their parent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.Custom;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Dorlevel
{
    public class FisAnaBll : BaseBll<GLSlips>, IBaseBll<GLSlips>
    {
        public FisAnaBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Select model values from Database
        /// </summary>
        /// <returns></returns>
        public TSelectData<GLSlips> GetInternal()
        {
            var lst = new List<GLSlips>();
            Conn conn = null;
            try
            {
                conn = GetConnection();
                Query.GenerateSelectQuery(typeof(GLSlips), "");
                int count;
                using (var dataset = conn.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    //Calculate Count
                    count = Convert.ToInt32(dataset.Tables[0].Rows[0][0]);

                    // Table 0 holds the count and table 1 the slip rows. Without table 1 the list
                    // is empty but the count is still returned.
                    if (dataset.Tables.Count > 1)
                        foreach (DataRow row in dataset.Tables[1].Rows)
                        {
                            var model = new GLSlips();
                            model.ToJson(row);


                            // Expansion adds one lines query per slip and one extension query per
                            // line. For example, 10 slips with 3 lines each cost 10 + 30 extra
                            // queries on the same connection.
                            if (Query.qpm.IsExpandLevelFull)
                            {
                                var ay_kodu = model.AyKodu;
                                // Single quotes are doubled because the values are placed inside
                                // quoted SQL literals, so a Fisno of O'1 becomes O''1.
                                var fisno = model.Fisno?.Replace("'", "''");

                                var sqlScript = @"SELECT * FROM TBLMUHFIS (NOLOCK) WHERE AY_KODU='{0}' AND FISNO='{1}'";

                                using (var dt = conn.ReadDataAsDT(string.Format(sqlScript, ay_kodu, fisno)))
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        foreach (DataRow dtRow in dt.Rows)
                                        {
                                            var newLine = new GLSlipLines();
                                            newLine.ToJson(dtRow);

                                            var sqlScript2 =
                                                @"SELECT * FROM TBLMUHFISEK (NOLOCK) WHERE MUHAY_KODU='{0}' AND MUHFISNO='{1}' AND MUHSIRA='{2}'";

                                            // The line's SIRA links it to its extension row
                                            // through MUHSIRA, together with the slip's month code
                                            // and number.
                                            var sira = dtRow["SIRA"].ToString().Replace("'", "''");

                                            using (var dt2 = conn.ReadDataAsDT(string.Format(sqlScript2, ay_kodu, fisno, sira)))
                                            {
                                                if (dt2.Rows.Count > 0)
                                                {
                                                    var newLine2 = new GLSlipLines2();
                                                    // Only the first extension row is used, even if
                                                    // several match.
                                                    newLine2.ToJson(dt2.Rows[0]);
                                                    if (newLine2.isAssigned()) newLine.Additional = newLine2;
                                                }
                                            }

                                            if (newLine.isAssigned()) model.Details.Add(newLine);
                                        }
                                    }
                                }
                            }

                            if (model.isAssigned()) lst.Add(model);
                        }
                }

                return new TSelectData<GLSlips>(lst, Query.qpm, count);
            }
            catch (Exception e)
            {
                return new TSelectData<GLSlips>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                if (conn.isAssigned()) conn.Dispose();
            }
        }

        /// <summary>
        /// select specified id from dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<GLSlips> GetInternalById()
        {
            // GetParam runs outside the try, so an exception there is not turned into an E102
            // result.
            var param = GetParam();

            FisAna fis = null;
            FisAnaDetay detay = null;
            FisAnaDetayEk ek = null;
            try
            {
                return new TResult<GLSlips>(GetByIdFromNox(param.Month, param.GLSlipsId, ref fis, ref detay, ref ek), Query.qpm);
            }
            catch (Exception e)
            {
                return new TResult<GLSlips>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                // The refs hold whatever CreateGLSlips left from its last pass. They are released
                // line extension first, then line, then slip.
                DisposeComObject(ek);
                DisposeComObject(detay);
                DisposeComObject(fis);
            }
        }

        /// <summary>
        /// insert new data into Dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<GLSlips> PostInternal()
        {
            FisAna fis = null;
            FisAnaDetay detay = null;
            FisAnaDetayEk ek = null;
            try
            {
                fis = Auth.NKernel.yeniFis(Auth.NSirket);
                if (UseTrans) fis.TransactSupport = false;

                Data.ToCom(ref fis);

                if (Data.Details.isAssigned())
                    foreach (var x in Data.Details)
                    {
                        // The previous line's objects are released before the next line is
                        // created, so at most one detay and one ek are alive at a time.
                        DisposeComObject(ek);
                        ek = null;
                        DisposeComObject(detay);
                        detay = null;
                        detay = fis.detayYeni();
                        x.ToCom(ref detay);

                        ek = detay.detayEkYeni();
                        // Each line's Additional is copied into an extension object created from
                        // that same line.
                        x.Additional.ToCom(ref ek);
                    }

                // The slip is saved only after every line has been attached.
                fis.kayitYeni();

                var retVal = new GLSlips();
                // The saved slip is read back into a new GLSlips. CreateGLSlips first releases the
                // detay and ek left from the loop and reuses the same refs.
                CreateGLSlips(ref fis, ref detay, ref ek, retVal);

                return new TResult<GLSlips>(retVal, Query.qpm);
            }
            catch (Exception e)
            {
                return new TResult<GLSlips>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(ek);
                DisposeComObject(detay);
                DisposeComObject(fis);
            }
        }

        /// <summary>
        /// performs update dorlevel
        /// </summary>
        /// <returns></returns>
        public TResult<GLSlips> PutInternal()
        {
            // Put always fails with E102 and changes nothing.
            return new TResult<GLSlips>(ErrorHelper.ErrorCode.E102, new Exception("Put is not supported. Try Delete then Post."));
        }

        /// <summary>
        /// patches dorlevel 
        /// </summary>
        /// <returns></returns>
        public TResult<GLSlips> PatchInternal()
        {
            return new TResult<GLSlips>(ErrorHelper.ErrorCode.E103, (Exception)null);
        }

        /// <summary>
        /// deletes id from db
        /// </summary>
        /// <returns></returns>
        public TResult<string> DeleteInternal()
        {
            var param = GetParam();

            FisAna fis = null;
            try
            {
                fis = Auth.NKernel.yeniFis(Auth.NSirket);
                if (UseTrans) fis.TransactSupport = false;

                // The slip is loaded by month and id, then deleted. Any failure in either call
                // returns E102.
                fis.Oku(param.Month, param.GLSlipsId);
                fis.kayitSil();

                return new TResult<string>()
                {
                    Data = ""
                };
            }
            catch (Exception e)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.E102, e);
            }
            finally
            {
                DisposeComObject(fis);
            }
        }

        /////// PRIVATE CALLS

        private GLSlips GetByIdFromNox(int month, string glSlipsId, ref FisAna fis, ref FisAnaDetay detay, ref FisAnaDetayEk ek)
        {
            // fis is handed back through the ref, so the caller's finally releases it even if
            // reading throws.
            fis = Auth.NKernel.yeniFis(Auth.NSirket);

            var retVal = new GLSlips();
            // If no COM object is returned, the result is an empty GLSlips with no details.
            if (fis.isAssigned())
            {
                fis.Oku(month, glSlipsId);
                if (UseTrans) fis.TransactSupport = false;

                CreateGLSlips(ref fis, ref detay, ref ek, retVal);
            }

            return retVal;
        }

        private void CreateGLSlips(ref FisAna fis, ref FisAnaDetay detay, ref FisAnaDetayEk ek, GLSlips info)
        {
            // Header fields are copied first. Lines are then read by index from 0 to
            // detaySayisi()-1, so three lines give indexes 0, 1 and 2 and three Details entries,
            // each with its Additional set.
            info.ToJson(fis);

            // detay and ek are released and overwritten on each pass. The caller's finally releases
            // what the refs hold after the last pass.
            for (int i = 0; i < fis.detaySayisi(); i++)
            {
                DisposeComObject(ek);
                ek = null;
                DisposeComObject(detay);
                detay = null;
                detay = fis.detayOku(i);
                ek = detay.detayEkOku();

                var ekData2 = new GLSlipLines2();
                ekData2.ToJson(ek);

                var detayData = new GLSlipLines();
                detayData.ToJson(detay);

                detayData.Additional = ekData2;

                info.Details.Add(detayData);
            }
        }

        private GLSlipsParam GetParam()
        {
            var order = new GLSlipsParam();

            dynamic param = Params.Get("dto");

            // Only a dto whose runtime type is exactly GLSlipsParam is used, so subclasses and
            // null fall through. Otherwise Id is split on ';', and an Id of "5;A12" gives SetParam
            // the parts "5" and "A12".
            if ((param != null) && (param.GetType() == typeof(GLSlipsParam)))
                order = param;
            else
                order.SetParam(Id.Split(';'));

            return order;
        }
    }
}
