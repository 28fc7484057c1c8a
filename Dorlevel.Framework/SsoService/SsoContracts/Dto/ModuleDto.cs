/*
 * Carries a module's number as a data contract member in SSO service messages.
 */
using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Dto
{
    /// <summary>
    /// A licensed module.
    /// </summary>
    [DataContract]
    public class ModuleDto
    {
        [DataMember]
        public int ModuleId { get; set; }
    }
}
