/*
 * Serves list, single-record, create, update and delete requests for GLAccounts records, each made
 * of a primary-info part and a supplementary-info part. Listing runs generated SQL through a Conn
 * and maps the rows into GLAccountsPrimInfo and, when full expansion is asked for,
 * GLAccountsSuppInfo. The single-record and write paths go through a MuPlan COM object from
 * Auth.NKernel instead. They locate the record by a quote-escaped HESAP_KODU filter and map its
 * TemelBilgi and EkBilgi parts back through CreateGlAccounts. The request methods other than
 * PatchInternal turn a thrown exception into a DorlevelError result, and the COM-based ones
 * release every COM object they obtain in their finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Dorlevel
{
    public class MuPlanBll : BaseBll<GLAccounts>, IBaseBll<GLAccounts>
    {
        public MuPlanBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Returns one page of accounts with the total count. Both come from one round trip: the
        /// count query and the page query are joined with ';' and read back as a DataSet of
        /// separate tables.
        /// </summary>
        public TSelectData<GLAccounts> GetInternal()
        {
            var result = new List<GLAccounts>();

            Conn con = null;
            try
            {
                con = GetConnection();
                Query.GenerateSelectQuery(typeof(GLAccountsPrimInfo));


                var temp = 0;
                using (var dsResult = con.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // Table 0 holds the single count cell. This total, not the number of rows
                    // mapped below, is what the result reports, so a page of 10 out of 250
                    // accounts reports 250.
                    temp = (int)dsResult.Tables[0].Rows[0][0];
                    // If only the count table comes back, the list stays empty but the total is
                    // still passed on.
                    if (dsResult.Tables.Count > 1)
                    {
                        foreach (DataRow dr in dsResult.Tables[1].Rows)
                        {
                            var item = new GLAccounts();
                            item.MuPlanTemelBilgi = new GLAccountsPrimInfo();


                            item.MuPlanTemelBilgi.ToJson(dr);
                            // Supplementary info is fetched only under full expansion, at the cost
                            // of one extra query per account. If no matching row comes back,
                            // MuPlanEkBilgi stays null for that item.
                            if (Query.qpm.IsExpandLevelFull)
                            {
                                // The lookup query is built on a reset copy rather than on Query
                                // itself, whose qpm is handed to the result below.
                                var queryManager = Query.Copy();
                                queryManager.Reset();
                                using (var dt = con.ReadDataAsDT(queryManager.GenerateSingleQuery(typeof(GLAccountsSuppInfo),
                                    item.MuPlanTemelBilgi.Hesap_Kodu)))
                                {
                                    if (dt.Rows.Count > 0)
                                    {
                                        item.MuPlanEkBilgi = new GLAccountsSuppInfo();
                                        item.MuPlanEkBilgi.ToJson(dt.Rows[0]);
                                    }
                                }
                            }

                            result.Add(item);
                        }
                    }
                }
                return new TSelectData<GLAccounts>(result, Query.qpm, temp);
            }
            catch (Exception e)
            {
                return new TSelectData<GLAccounts>(ErrorHelper.ErrorCode.DorlevelError, e);
            }
            finally
            {
                // The check covers the case where GetConnection threw and con was never set.
                if (con.isAssigned())
                    con.Dispose();
            }
        }

        /// <summary>
        /// Looks up one account by Id through the COM object. A missing account yields a null
        /// result flagged IsSuccessful = false rather than an error.
        /// </summary>
        public TResult<GLAccounts> GetInternalById()
        {
            MuPlan temp = null;
            MuplanTemelBilgi muplanTemelBilgi = null;
            MuplanEkBilgi muplanEkBilgi = null;
            try
            {
                temp = Auth.NKernel.YeniMuPlan(Auth.NSirket);
                muplanTemelBilgi = temp.TemelBilgi();
                muplanEkBilgi = temp.EkBilgi();

                // Id is escaped and quoted into the filter, and the boolean from this first
                // kayitOku decides between the found and not-found paths. The follow-up call with
                // oeIlkKayit comes before the TemelBilgi and EkBilgi parts, obtained earlier from
                // the same object, are copied out.
                if (temp.kayitOku(TOkumaTipi.oeVeriTabanindan, $"HESAP_KODU = '{EscapeFilterValue(Id)}'"))
                {
                    temp.kayitOku(TOkumaTipi.oeIlkKayit, "");
                    return new TResult<GLAccounts>(CreateGlAccounts(ref muplanTemelBilgi, ref muplanEkBilgi), Query.qpm);
                }

                return new TResult<GLAccounts>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<GLAccounts>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                // Objects are released in reverse order of creation, so the two parts go before
                // the MuPlan they came from.
                DisposeComObject(muplanEkBilgi);
                DisposeComObject(muplanTemelBilgi);
                DisposeComObject(temp);
            }
        }

        /// <summary>
        /// Creates an account from Data and returns it as read back from the COM parts after the
        /// record is added.
        /// </summary>
        public TResult<GLAccounts> PostInternal()
        {
            MuPlan muPlan = null;
            MuplanTemelBilgi muPlanTemelBilgi = null;
            MuplanEkBilgi muPlanEkBilgi = null;
            try
            {
                muPlan = Auth.NKernel.YeniMuPlan(Auth.NSirket);
                if (UseTrans)
                    muPlan.TransactSupport = false;

                muPlanTemelBilgi = muPlan.TemelBilgi();
                muPlanEkBilgi = muPlan.EkBilgi();

                // Top-level fields are copied first. Each part is copied only when the request
                // supplied it, so an omitted part keeps what the new COM object already holds.
                Data.ToCom(ref muPlan);

                if (Data.MuPlanTemelBilgi.isAssigned())
                    Data.MuPlanTemelBilgi.ToCom(ref muPlanTemelBilgi);

                if (Data.MuPlanEkBilgi.isAssigned())
                    Data.MuPlanEkBilgi.ToCom(ref muPlanEkBilgi);

                // kayitYeni runs after all fields are set. The response is then built from the
                // same part objects, so it shows their values as they stand after this call.
                muPlan.kayitYeni();

                return new TResult<GLAccounts>(CreateGlAccounts(ref muPlanTemelBilgi, ref muPlanEkBilgi), Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<GLAccounts>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                DisposeComObject(muPlanEkBilgi);
                DisposeComObject(muPlanTemelBilgi);
                DisposeComObject(muPlan);
            }
        }

        /// <summary>
        /// Updates the account matching Id. Unlike PostInternal, top-level Data fields are not
        /// copied, and the supplied parts go through ToComUpdated.
        /// </summary>
        public TResult<GLAccounts> PutInternal()
        {
            MuPlan muPlan = null;
            MuplanTemelBilgi muPlanTemelBilgi = null;
            MuplanEkBilgi muPlanEkBilgi = null;
            try
            {
                muPlan = Auth.NKernel.YeniMuPlan(Auth.NSirket);
                if (UseTrans)
                    muPlan.TransactSupport = false;

                muPlanTemelBilgi = muPlan.TemelBilgi();
                muPlanEkBilgi = muPlan.EkBilgi();

                if (muPlan.kayitOku(TOkumaTipi.oeVeriTabanindan, $"HESAP_KODU = '{EscapeFilterValue(Id)}'"))
                {
                    muPlan.kayitOku(TOkumaTipi.oeIlkKayit, "");
                    if (Data.MuPlanTemelBilgi.isAssigned())
                        Data.MuPlanTemelBilgi.ToComUpdated(ref muPlanTemelBilgi);

                    if (Data.MuPlanEkBilgi.isAssigned())
                        Data.MuPlanEkBilgi.ToComUpdated(ref muPlanEkBilgi);

                    // kayitDuzelt runs only when a record matched. With no match the method
                    // returns a null result with IsSuccessful = false and nothing is written.
                    muPlan.kayitDuzelt();

                    return new TResult<GLAccounts>(CreateGlAccounts(ref muPlanTemelBilgi, ref muPlanEkBilgi), Query.qpm);
                }



                return new TResult<GLAccounts>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<GLAccounts>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                DisposeComObject(muPlanEkBilgi);
                DisposeComObject(muPlanTemelBilgi);
                DisposeComObject(muPlan);
            }
        }

        public TResult<GLAccounts> PatchInternal()
        {
            // Throws instead of returning a TResult, so this is the one request method whose error
            // is not wrapped as DorlevelError.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes the account matching Id. Success returns an empty string, and no match returns a
        /// null result with IsSuccessful = false.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            MuPlan referans = null;
            MuplanTemelBilgi temel = null;
            MuplanEkBilgi ek = null;
            try
            {
                referans = Auth.NKernel.YeniMuPlan(Auth.NSirket);
                if (UseTrans)
                    referans.TransactSupport = false;
                temel = referans.TemelBilgi();
                ek = referans.EkBilgi();

                if (referans.kayitOku(TOkumaTipi.oeVeriTabanindan, $"HESAP_KODU = '{EscapeFilterValue(Id)}'"))
                {
                    referans.kayitOku(TOkumaTipi.oeIlkKayit, "");
                    referans.kayitSil();
                    return new TResult<string>("", Query.qpm);
                }
                return new TResult<string>(null, Query.qpm) { IsSuccessful = false };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                DisposeComObject(ek);
                DisposeComObject(temel);
                DisposeComObject(referans);
            }
        }




        /// <summary>
        /// Copies both COM parts into new DTOs. Unlike GetInternal, both MuPlanTemelBilgi and
        /// MuPlanEkBilgi are always set on the returned account.
        /// </summary>
        private GLAccounts CreateGlAccounts(ref MuplanTemelBilgi temel, ref MuplanEkBilgi ek)
        {
            var glTemel = new GLAccountsPrimInfo();
            glTemel.ToJson(temel);


            var glEk = new GLAccountsSuppInfo();
            glEk.ToJson(ek);

            return new GLAccounts()
            {
                MuPlanTemelBilgi = glTemel,
                MuPlanEkBilgi = glEk
            };

        }

        private static string EscapeFilterValue(object value)
        {
            // Doubling each single quote keeps the value inside the quoted filter literal, so O'B
            // becomes O''B. A null value turns into an empty string through the concatenation.
            return (value + "").Replace("'", "''");
        }
    }
}
