namespace EFaturaContracts.Result
{
    /// <summary>
    /// The outcome of a call; the numeric value is what the serialized results carry.
    /// </summary>
    public enum ResultCodes
    {
        Success = 0,
        Error = 1
    }
}
