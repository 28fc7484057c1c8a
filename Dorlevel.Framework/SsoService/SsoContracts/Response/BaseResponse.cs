using System.Runtime.Serialization;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;

namespace Dorlevel.Framework.SsoService.SsoContracts.Response
{
    /// <summary>
    /// The result code and message of every SSO service answer.
    /// </summary>
    [DataContract]
    public class BaseResponse
    {
        [DataMember]
        public ResultCodes ResultCode { get; set; }

        [DataMember]
        public string ResultMessage { get; set; }
    }
}
