namespace Dorlevel.Schedule
{
    /// <summary>
    /// How production resources are taken into account. H (not at all) is the same as
    /// prpInfiniteCapacity; E takes them into account.
    /// </summary>
    public enum EProdResourcePolicy
    {
        H = 0,
        prpInfiniteCapacity = 0,
        E = 1,
        prpMachineProdResourcePairs = 2,
        prpMergedPairs = 3
    }

    /// <summary>
    /// How transfer (lot) quantities between operations are used. NONE is the same as lvDisable.
    /// </summary>
    public enum ELotValuePolicy
    {
        lvDisable = 0,
        NONE = 0,
        lvEnable = 1,
        lvAuto = 2,
        BestFit = 3
    }

    /// <summary>
    /// Whether and how a job is split over machines. NeverSplitting is the same as jsDisable.
    /// </summary>
    public enum EJobSplittingPolicy
    {
        jsDisable = 0,
        NeverSplitting = 0,
        jsSplittingAuto = 1,
        jsSplittingToAllAlternative = 2
    }
}
