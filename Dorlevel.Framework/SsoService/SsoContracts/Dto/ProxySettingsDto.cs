/*
 * Carries a proxy address and its credentials as three serialized strings.
 */
using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Dto
{
    /// <summary>
    /// The proxy server's address and credentials.
    /// </summary>
    [DataContract]
    public class ProxySettingsDto
    {
        [DataMember]
        public string ProxyAddress { get; set; }

        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// The password is a plain string member, serialized like the other two.
        /// </summary>
        [DataMember]
        public string Password { get; set; }
    }
}
