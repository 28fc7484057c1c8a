using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Repository
{
    /// <summary>
    /// Result of GetEFaturaInckeyNo. It adds the found key to the base result.
    /// </summary>
    [ComVisible(false)]
    public class GetEFaturaInckeyNoDbResult : DbResult
    {
        /// <summary>
        /// -1 when the UUID matched nothing, the key was null, or the lookup failed.
        /// </summary>
        public int InckeyNo { get; set; }
    }
}
