using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// Carries the raw signature bytes alongside the result code and message.
    /// </summary>
    [Serializable]
    public class SignDataResult : BaseResult
    {
        #region Properties

        public byte[] SignatureBytes { get; set; }

        #endregion
    }
}
