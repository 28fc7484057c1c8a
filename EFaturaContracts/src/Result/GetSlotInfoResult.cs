using System;

namespace EFaturaContracts.Result
{
    /// <summary>
    /// Adds one slot, with its token and found objects, to the result.
    /// </summary>
    [Serializable]
    public class GetSlotInfoResult : BaseResult
    {
        #region Properties

        public NSlot Slot { get; set; }

        #endregion
    }
}
