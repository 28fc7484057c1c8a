/*
 * Creates an EBelge of the requested Tip, saves it with kayitYeni and returns a new EDocument read
 * back from the saved object.
 */
using Newtonsoft.Json.Linq;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;
using System;
using System.Dynamic;


namespace NetOpenX.Rest.Dorlevel
{
    public class EBelgeBll : BaseBll<NetOpenX.Rest.Model.NetOpenX.EDocument>, IBaseBll<NetOpenX.Rest.Model.NetOpenX.EDocument>
    {
        public EBelgeBll(NetOpenX.Rest.Core.Models.TaskParams prms) : base(prms)
        {
        }

        public TResult<NetOpenX.Rest.Model.NetOpenX.EDocument> PostInternal()
        {
            NetOpenX50.EBelge eBelge = null;
            try
            {
                // Tip.Value is passed at creation, before ToCom copies the rest of Data into the
                // object.
                eBelge = Auth.NKernel.yeniEBelge(Auth.NSirket, Data.Tip.Value);
                this.Data.ToCom(ref eBelge);
                eBelge.kayitYeni();

                // The response is built from the object after kayitYeni, not from Data.
                NetOpenX.Rest.Model.NetOpenX.EDocument ed = new NetOpenX.Rest.Model.NetOpenX.EDocument();
                ed.ToJson(eBelge);
                return new TResult<NetOpenX.Rest.Model.NetOpenX.EDocument>(ed, Query.qpm);
            }
            catch (Exception ex)
            {
                return new TResult<NetOpenX.Rest.Model.NetOpenX.EDocument>(NetOpenX.Rest.Core.Helper.ErrorHelper.ErrorCode.GeneralSql, ex);
            }
            finally
            {
                DisposeComObject(eBelge);
            }
        }
    }
}
