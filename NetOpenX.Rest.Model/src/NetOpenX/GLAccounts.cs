using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A general-ledger account (kernel object MuPlan): its primary and supplementary info.</summary>
    public class GLAccounts
    {
        public GLAccountsPrimInfo MuPlanTemelBilgi { get; set; }

        public GLAccountsSuppInfo MuPlanEkBilgi { get; set; }

        public void ToCom(ref MuPlan com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
