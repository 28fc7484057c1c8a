namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// tkHepsi is 2 and last, so the default 0 selects tkHamAmbTicMal instead.
    /// </summary>
    public enum JTTurKisit
    {
        tkHamAmbTicMal,
        tkMamYarMamYarUr,
        tkHepsi
    }
}
