using System.Runtime.Serialization;

namespace Dorlevel.Framework.SsoService.SsoContracts.Enums
{
    /// <summary>
    /// The outcome of an SSO service call.
    /// </summary>
    [DataContract]
    public enum ResultCodes
    {
        [EnumMember]
        Success = 0,

        [EnumMember]
        Error = 1
    }
}
