namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>Which risk of a current account is asked (same members as the kernel's TCariRiskTipi).</summary>
    public enum JTCariRiskTipi
    {
        crtBakiye,
        crtBorc,
        crtAlacak
    }
}
