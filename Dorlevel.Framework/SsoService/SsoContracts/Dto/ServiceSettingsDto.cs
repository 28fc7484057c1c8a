using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Dto
{
    /// <summary>
    /// The SSO service's settings handed to its clients.
    /// </summary>
    [DataContract]
    public class ServiceSettingsDto
    {
        [DataMember]
        public ProxySettingsDto ProxySettings { get; set; }
    }
}
