using System;
using NetOpenX.Rest.Model.Enums;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The body of a risk question on a current account.</summary>
    public class ARPsRiskParam
    {
        public bool OrtakGruplarKumule { get; set; }

        public JTCariRiskTipi? RiskTipi { get; set; }

        public string CariKodu { get; set; }

        public DateTime Tarih { get; set; }

        public string BelgeTipi { get; set; }

        public string BelgeNo { get; set; }
    }
}
