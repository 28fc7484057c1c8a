namespace BaseAlgorithm
{
    /// <summary>
    /// Sort criteria of the general algorithm: due date, setup time, run time, production order
    /// priority and remaining operation count, each ascending or descending.
    /// </summary>
    public enum TAlgorithmSortType
    {
        alEDD,
        alLDD,
        alMINSETUP,
        alMAXSETUP,
        alSPT,
        alLPT,
        alPRODORPRIASC,
        alPRODORPRIDESC,
        alREMOPASC,
        alREMOPDESC
    }
}
