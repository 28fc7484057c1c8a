using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// Adds registry information to the shared result code and message.
    /// </summary>
    [Serializable]
    public class GetTemelsetInfoResult : BaseResult
    {
        #region Properties

        public NRegistryInfo RegistryInfo { get; set; }

        #endregion
    }
}
