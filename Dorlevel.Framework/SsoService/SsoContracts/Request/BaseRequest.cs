using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Request
{
    /// <summary>
    /// The base of the SSO service's request messages.
    /// </summary>
    [DataContract]
    public class BaseRequest
    {
    }
}
