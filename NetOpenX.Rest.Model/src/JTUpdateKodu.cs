namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>
    /// ukHepsi is 0, so an unset update scope means ukHepsi, not ukDegisenler.
    /// </summary>
    public enum JTUpdateKodu
    {
        ukHepsi,
        ukDegisenler
    }
}
