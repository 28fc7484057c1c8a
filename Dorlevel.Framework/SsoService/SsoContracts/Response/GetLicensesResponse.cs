using System.Collections.Generic;
using System.Runtime.Serialization;
using Dorlevel.Framework.SsoService.SsoContracts.Dto;

namespace Dorlevel.Framework.SsoService.SsoContracts.Response
{
    /// <summary>
    /// A company's licences, each with its licensed modules.
    /// </summary>
    [DataContract]
    public class GetLicensesResponse : BaseResponse
    {
        [DataMember]
        public List<LicenseSummaryDto> LicenseSummaries { get; set; }
    }
}
