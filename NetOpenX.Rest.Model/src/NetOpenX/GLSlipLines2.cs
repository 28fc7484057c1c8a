using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The extra record of a voucher line (table TBLMUHFISEK, kernel object FisAnaDetayEk).</summary>
    [DbTable("TBLMUHFISEK", "MUHAY_KODU, MUHFISNO, MUHSIRA")]
    public class GLSlipLines2 : JModel
    {
        public string BELGE_NO { get; set; }

        public DateTime? BELGE_TARIHI { get; set; }

        public string EK_ACIKLAMA { get; set; }

        /// <summary>Reads the kernel's extra record; a line without one leaves this empty.</summary>
        public void ToJson(FisAnaDetayEk com)
        {
            if (com != null)
            {
                ModelCommon.FromCom(this, com);
            }
        }

        public void ToCom(ref FisAnaDetayEk com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
