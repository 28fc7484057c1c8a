using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// The result code and message shared by the derived result types, which are also serializable.
    /// </summary>
    [Serializable]
    public class BaseResult
    {
        public ResultCodes ResultCode { get; set; }

        public string ResultMessage { get; set; }
    }
}
