using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// Carries the signature as a string rather than as raw bytes.
    /// </summary>
    [Serializable]
    public class SignatureValueResult : BaseResult
    {
        #region Properties

        public string SignatureValue { get; set; }

        #endregion
    }
}
