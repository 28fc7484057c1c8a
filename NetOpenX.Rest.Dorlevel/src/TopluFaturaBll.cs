/*
 * Runs a batch invoicing job through a TopluFatura COM object. Creation is the only operation
 * offered; each other method answers ERR_NOTSUPPORTED with no exception. PostInternal creates the
 * object for the requested invoice type, copies the request onto it, runs the job, and returns the
 * object's resulting fields along with the list it reports in Faturalasanlar.
 */
using NetOpenX50;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Model.NetOpenX;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Utils;
using System;

namespace NetOpenX.Rest.Dorlevel
{
    public class TopluFaturaBll : BaseBll<BatchInvoicing>, IBaseBll<BatchInvoicing>
    {
        public TopluFaturaBll(TaskParams prms) : base(prms) { }

        public TSelectData<BatchInvoicing> GetInternal()
        {
            return new TSelectData<BatchInvoicing>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<BatchInvoicing> GetInternalById()
        {
            return new TResult<BatchInvoicing>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<BatchInvoicing> PostInternal()
        {
            TopluFatura islem = null;
            try
            {
                // Data.FaturaTip is read when the object is created, before ToCom copies the rest
                // of the request.
                islem = (TopluFatura)Auth.NKernel.yeniTopluFatura(Auth.NSirket, Data.FaturaTip);
                Data.ToCom(ref islem);
                islem.IrsaliyeleriFaturalastir();
                // Faturalasanlar is created first because the next step fills it in place from the
                // COM object's list.
                BatchInvoicing res = new BatchInvoicing 
                { 
                    Faturalasanlar = new StrList() 
                };
                res.Faturalasanlar.ToJson(islem.Faturalasanlar);
                // The remaining fields are read from the object after the job ran, not copied from
                // Data.
                res.ToJson(islem);
                return new TResult<BatchInvoicing>(res, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<BatchInvoicing>(ErrorHelper.ErrorCode.ERR_DORLEVEL, ex);
            }
            finally
            {
                DisposeComObject(islem);
            }
        }
        public TResult<BatchInvoicing> PutInternal()
        {
            return new TResult<BatchInvoicing>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<BatchInvoicing> PatchInternal()
        {
            return new TResult<BatchInvoicing>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
        public TResult<string> DeleteInternal()
        {
            return new TResult<string>(ErrorHelper.ErrorCode.ERR_NOTSUPPORTED, null);
        }
    }
}
