using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// Adds device information to the shared result code and message.
    /// </summary>
    [Serializable]
    public class GetDeviceInfoResult : BaseResult
    {
        #region Properties

        public DeviceInfo DeviceInfo { get; set; }

        #endregion
    }
}
