using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Dto
{
    /// <summary>
    /// One licence with the modules it covers.
    /// </summary>
    [DataContract]
    public class LicenseSummaryDto
    {
        [DataMember]
        public List<ModuleDto> Modules { get; set; }
    }
}
