/*
 * Serves list and create requests for ProducerReceipt records, each a header (Ust) plus a list of
 * lines (Kalems), and reads the last used number. Listing runs a generated header query through a
 * Conn and, for every header, a second query for its lines keyed by FATIRS_NO. Creation goes
 * through a Mustahsil COM object from Auth.NKernel: the header and lines are copied in, the
 * receipt is saved with Sakla, and the response is read back from the same COM objects. Single
 * read, update, patch and delete throw NotSupportedException.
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
    public class MustahsilBll : BaseBll<ProducerReceipt>, IBaseBll<ProducerReceipt>
    {
        public MustahsilBll(TaskParams prms) : base(prms)
        {
        }

        /// <summary>
        /// Returns a page of receipts with the total count. The count comes from the first result
        /// set of a combined count-and-page batch, and the headers come from the second.
        /// </summary>
        public TSelectData<ProducerReceipt> GetInternal()
        {
            var result = new List<ProducerReceipt>();

            Conn con = null;
            try
            {
                con = GetConnection();

                Query.GenerateSelectQuery(typeof(ProducerReceiptHeader));

                var temp = 0;

                using (var dsResult = con.ReadDataAsDS(Query.LastCountQuery + ";" + Query.LastQuery))
                {
                    // Convert.ToInt32 accepts the count whatever integer type the database returns
                    // it as, for example a long.
                    temp = Convert.ToInt32(dsResult.Tables[0].Rows[0][0]);

                    if (dsResult.Tables.Count > 1)
                    {
                        foreach (DataRow dr in dsResult.Tables[1].Rows)
                        {
                            var item = new ProducerReceipt();

                            var ust = new ProducerReceiptHeader();
                            ust.ToJson(dr);
                            item.Ust = ust;


                            // Lines are always loaded, with one extra query per header whatever
                            // the expansion level. The query is built on a reset copy rather than
                            // on Query itself.
                            var queryManager = Query.Copy();
                            queryManager.Reset();

                            var kalems = new List<ProducerReceiptLines>();
                            using (var dt = con.ReadDataAsDT(queryManager.GenerateSingleQuery(typeof(ProducerReceiptLines), ust.FATIRS_NO)))
                            {
                                foreach (DataRow dtRow in dt.Rows)
                                {
                                    var kalem = new ProducerReceiptLines();
                                    kalem.ToJson(dtRow);
                                    kalems.Add(kalem);
                                }
                            }

                            item.Kalems = kalems;
                            // KalemAdedi is set from the lines actually read, so a header with no
                            // lines gets an empty list and 0.
                            item.KalemAdedi = kalems.Count;
                            result.Add(item);
                        }
                    }
                }
                return new TSelectData<ProducerReceipt>(result, Query.qpm, temp);
            }
            catch (Exception e)
            {
                return new TSelectData<ProducerReceipt>(ErrorHelper.ErrorCode.DorlevelError, e);
            }
            finally
            {
                if (con.isAssigned())
                    con.Dispose();
            }
        }

        public TResult<ProducerReceipt> GetInternalById()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a receipt from Data. The COM object is created for the header's Cari_Kodu before
        /// any fields are copied into it.
        /// </summary>
        public TResult<ProducerReceipt> PostInternal()
        {
            Mustahsil mustahsil = null;
            MustahsilUst mustahsilUst = null;
            MustahsilKalem mustahsilKalem = null;
            try
            {
                mustahsil = Auth.NKernel.yeniMustahsil(Auth.NSirket, Data.Ust.Cari_Kodu);

                if (UseTrans)
                    mustahsil.TransactSupport = false;

                Data.ToCom(ref mustahsil);

                mustahsilUst = mustahsil.Ust;

                if (Data.Ust.isAssigned())
                    Data.Ust.ToCom(ref mustahsilUst);

                if (Data.Kalems.isAssigned())
                {
                    foreach (var kalem in Data.Kalems)
                    {
                        // Each line is added by its Stra_Kod, filled, then released at once.
                        // Resetting the variable to null leaves the finally block to release only
                        // a line interrupted by an exception.
                        mustahsilKalem = mustahsil.KalemEkle(kalem.Stra_Kod);
                        kalem.ToCom(ref mustahsilKalem);
                        DisposeComObject(mustahsilKalem);
                        mustahsilKalem = null;
                    }
                }

                // Sakla runs only after the header and all lines are in place.
                mustahsil.Sakla();



                var result = new ProducerReceipt();
                result.Ust = new ProducerReceiptHeader();
                result.Kalems = new List<ProducerReceiptLines>();


                result.ToJson(mustahsil);
                result.Ust.ToJson(mustahsilUst);

                // The response is read back from the saved COM object, taking lines from
                // get_Kalem(i) for i from 0 to KalemAdedi - 1. Each line is released right after
                // copying.
                for (int i = 0; i < mustahsil.KalemAdedi; i++)
                {
                    var kalem = new ProducerReceiptLines();
                    mustahsilKalem = mustahsil.get_Kalem(i);
                    kalem.ToJson(mustahsilKalem);
                    DisposeComObject(mustahsilKalem);
                    mustahsilKalem = null;

                    result.Kalems.Add(kalem);
                }

                return new TResult<ProducerReceipt>(result, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<ProducerReceipt>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                // Only a line left over from an interrupted loop can remain here. The header and
                // receipt objects are released last.
                DisposeComObject(mustahsilKalem);
                DisposeComObject(mustahsilUst);
                DisposeComObject(mustahsil);
            }
        }

        public TResult<ProducerReceipt> PutInternal()
        {
            throw new NotSupportedException();
        }

        public TResult<ProducerReceipt> PatchInternal()
        {
            throw new NotSupportedException();
        }

        public TResult<string> DeleteInternal()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a Mustahsil for the 'dto' request parameter, in the position where PostInternal
        /// passes Cari_Kodu, and returns its SonNumaraOku value. The object is released on both the
        /// success and the error path.
        /// </summary>
        public TResult<string> ReadLastNumber()
        {
            Mustahsil mst = null;
            try
            {
                mst = Auth.NKernel.yeniMustahsil(Auth.NSirket, Params.Get("dto"));

                return new TResult<string>(mst.SonNumaraOku(), Query.qpm);
            }

            catch (Exception ex)
            {
                return new TResult<string>(ErrorHelper.ErrorCode.DorlevelError, ex);
            }
            finally
            {
                DisposeComObject(mst);
            }
        }
    }
}
