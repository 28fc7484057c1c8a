using System.Runtime.Serialization;
using Dorlevel.Framework.SsoService.SsoContracts.Dto;

namespace Dorlevel.Framework.SsoService.SsoContracts.Response
{
    /// <summary>
    /// The service's settings, such as the proxy its clients go through.
    /// </summary>
    [DataContract]
    public class GetServiceSettingsResponse : BaseResponse
    {
        [DataMember]
        public ServiceSettingsDto ServiceSettings { get; set; }
    }
}
