/*
 * Exchange-rate (ExRates) records are read through generated SQL over a Conn, and written through
 * a NetOpenX50.Kur COM object obtained from the kernel. Reads dispose the connection and writes
 * release the COM object in finally blocks, so each call owns its resource from start to end.
 * Get-by-id, put and delete first run HandleId. It fixes Id as a "date;sequence" pair, either
 * built from an ExRatesParam dto or checked as given. Put and delete then split that pair into the
 * DOVIZ filter built by KeyFilter. Any exception becomes error 107010, and patch is not offered
 * (108001).
 */
using System;
using System.Collections.Generic;

using System.Data;
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Core.DB;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Utils;

using NetOpenX50;
using NetOpenX.Rest.Model.Custom;

namespace NetOpenX.Rest.Dorlevel
{

    public class KurBll : BaseBll<ExRates>, IBaseBll<ExRates>
    {
        public KurBll(TaskParams prms) :
            base(prms)
        {

        }

        public TSelectData<ExRates> GetInternal()
        {
            var data = new List<ExRates>();
            Conn DB = null;
            try
            {

                DB = GetConnection();


                Query.GenerateSelectQuery(typeof(ExRates));
                int count;
                // The count query and the page query go out as one batch. Table 0 holds the total
                // count in its first cell, and table 1 holds the rows.
                using (var ds = DB.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    count = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
                    // If only the count table comes back, the list stays empty, but the count is
                    // still reported.
                    if (ds.Tables.Count>1)
                    {
                        var dataTable = ds.Tables[1];
                    if (dataTable.HasItems())
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            var temp = new ExRates();
                            temp.ToJson(dataRow);
                            data.Add(temp);

                        }
                    }
                    }

                }
                return new TSelectData<ExRates>(data, Query.qpm, count);

            }
            catch (Exception ex)
            {
                return new TSelectData<ExRates>(ErrorHelper.ErrorCode.Error_107010, ex);
            }
            finally
            {
                // DB is still null when GetConnection throws, which is why the check comes before
                // Dispose.
                if (DB.isAssigned())
                {

                    DB.Dispose();
                }


            }
        }

        public TResult<ExRates> GetInternalById()
        {
            HandleId();
            Conn DB = null;
            try
            {

                DB = GetConnection();
                var query = Query.GenerateSingleQuery(typeof(ExRates), Id);
                ExRates exRates = null;

                using (var dataTable = DB.ReadDataAsDT(query))
                {
                    // With no matching row, exRates stays null and the result carries null data
                    // rather than an error.
                    if (dataTable.HasItems())
                    {
                        exRates = new ExRates();
                        exRates.ToJson(dataTable.Rows[0]);
                    }
                }


                return new TResult<ExRates>(exRates, Query.qpm);

            }
            catch (Exception ex)
            {
                return new TResult<ExRates>(ErrorHelper.ErrorCode.Error_107010, ex);
            }
            finally
            {
                if (DB.isAssigned())
                {

                    DB.Dispose();
                }


            }
        }



        public TResult<ExRates> PostInternal()
        {
            NetOpenX50.Kur kur = null;

            try
            {
                kur = Auth.NKernel.yeniKur(Auth.NSirket);

                if (UseTrans)
                {
                    kur.TransactSupport = false;
                }

                // Data is copied onto the new Kur and saved by kayitYeni. It is then refilled from
                // the Kur, so the response holds the values as the kernel stored them.
                Data.ToCom(ref kur);


                kur.kayitYeni();
                Data.ToJson(kur);


                return new TResult<ExRates>(Data, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ExRates>(ErrorHelper.ErrorCode.Error_107010, ex);
            }
            finally
            {
                if (kur.isAssigned() && System.Runtime.InteropServices.Marshal.IsComObject(kur))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(kur);
                }
            }
        }

        public TResult<ExRates> PutInternal()
        {
            HandleId();
            NetOpenX50.Kur kur = null;

            try
            {
                kur = Auth.NKernel.yeniKur(Auth.NSirket);
                if (UseTrans)
                {
                    kur.TransactSupport = false;
                }

                var keys=Id.Split(';');
                // kayitOku with oket_Anahtar applies the key filter. oku_Ilk then positions on the
                // first match before the fields are overwritten and kayitDuzelt saves them. If
                // nothing matches, nothing is written and Data is returned unchanged as a success.
                if (kur.kayitOku(TOkumaTipi.oket_Anahtar, KeyFilter(keys)))
                {
                    kur.kayitOku(TOkumaTipi.oku_Ilk);
                    Data.ToComUpdated(ref kur);

                    kur.kayitDuzelt();


                    Data.ToJson(kur);
                }

                return new TResult<ExRates>(Data);

            }
            catch (Exception ex)
            {
                return new TResult<ExRates>(ErrorHelper.ErrorCode.Error_107010, ex);
            }
            finally
            {
                DisposeComObject(kur);
            }
        }

        public TResult<ExRates> PatchInternal()
        {
            return new TResult<ExRates>(ErrorHelper.ErrorCode.Error_108001);

        }

        public TResult<string> DeleteInternal()
        {
            HandleId();
            NetOpenX50.Kur kur = null;

            try
            {
                kur = Auth.NKernel.yeniKur(Auth.NSirket);

                if (UseTrans)
                {
                    kur.TransactSupport = false;
                }

                var keys = Id.Split(new[] { ';' });


                // A missing record is thrown here, so it comes back as error 107010 instead of a
                // silent success.
                if (!kur.kayitOku(TOkumaTipi.oket_Anahtar, KeyFilter(keys)))
                    throw new Exception($"Record not found => {Id}");
                kur.kayitOku(TOkumaTipi.oku_Ilk);
                kur.kayitSil();
                return new TResult<string>()
                {
                    Data = "",
                    IsSuccessful = true
                };
            }
            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.Error_107010, ex);
            }
            finally
            {
                DisposeComObject(kur);
            }
        }

        /// <summary>
        /// keys[0] goes in quoted with single quotes doubled, and keys[1] must parse as an int or a
        /// FormatException is raised. For example, keys "O'X" and "7" give "DOVIZ.TARIH='O''X' AND
        /// DOVIZ.SIRA=7".
        /// </summary>
        private static string KeyFilter(string[] keys)
        {
            return $"DOVIZ.TARIH='{keys[0].Replace("'", "''")}' AND DOVIZ.SIRA={int.Parse(keys[1])}";
        }

   
    /// <summary>
    /// A dto whose runtime type is exactly ExRatesParam (subclasses don't match) overrides Id with
    /// its Date as yyyy-MM-dd, a ';', and its ForExsId. With no such dto, the existing Id is kept
    /// but must split into at least two parts.
    /// </summary>
    private void HandleId()
        {

            ExRatesParam orWrite = new ExRatesParam();

            var dto = Params.Get("dto");
            if (dto != null && dto.GetType() == typeof(ExRatesParam))
            {
                orWrite = (ExRatesParam)dto;

                this.Id = $"{orWrite.Date.ToString("yyyy-MM-dd")};{orWrite.ForExsId}";
                return;
            }
            else
            {
                // Only a minimum is checked: "a;b;c" passes, and KeyFilter then uses just the
                // first two parts.
                if (Id.Split(';').Length < 2) throw new Exception($"Id format is invalid => {Id}");

            }
        }

    }
}
