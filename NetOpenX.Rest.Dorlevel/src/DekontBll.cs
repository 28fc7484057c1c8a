/*
 * Every Statements operation (list, single read, create, replace, patch and delete) returns a
 * result carrying error code 108001. None of them opens a connection or touches the NetOpenX
 * kernel, so the class satisfies IBaseBll<Statements> while turning each request away.
 */
using NetOpenX.Rest.Core;
using NetOpenX.Rest.Core.Helper;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.DTO;
using NetOpenX.Rest.Model.NetOpenX;

namespace NetOpenX.Rest.Dorlevel
{
    public class DekontBll : BaseBll<Statements>, IBaseBll<Statements>
    {
        public DekontBll(TaskParams prms) :
            base(prms)
        {

        }

        public TSelectData<Statements> GetInternal()
        {
            return new TSelectData<Statements>(ErrorHelper.ErrorCode.Error_108001);
        }

        public TResult<Statements> GetInternalById()
        {
            return new TResult<Statements>(ErrorHelper.ErrorCode.Error_108001);
        }

        public TResult<Statements> PostInternal()
        {
            return new TResult<Statements>(ErrorHelper.ErrorCode.Error_108001);
          
        }

        public TResult<Statements> PutInternal()
        {
            return new TResult<Statements>(ErrorHelper.ErrorCode.Error_108001);
        }

        public TResult<Statements> PatchInternal()
        {
            return new TResult<Statements>(ErrorHelper.ErrorCode.Error_108001);

        }

        /// <summary>
        /// Delete returns TResult&lt;string&gt;, not Statements, matching the delete signature used
        /// by KurBll.
        /// </summary>
        public TResult<string> DeleteInternal()
        {
            return new TResult<string>(ErrorHelper.ErrorCode.Error_108001);


        }

       
    }
}
