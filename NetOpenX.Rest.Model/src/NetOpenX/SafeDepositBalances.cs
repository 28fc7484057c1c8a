using System;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A cash box's last balance (kernel object KasaBakiye): totals in and out, balance, last record date.</summary>
    public class SafeDepositBalances
    {
        public string KSMAS_KOD { get; set; }

        public double? GIRIS { get; set; }

        public double? CIKIS { get; set; }

        public double? BAKIYE { get; set; }

        public DateTime? SONTARIH { get; set; }

        public void ToJson(KasaBakiye com)
        {
            ModelCommon.FromCom(this, com);
        }
    }
}
