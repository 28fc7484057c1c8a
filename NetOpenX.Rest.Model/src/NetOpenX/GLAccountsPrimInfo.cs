/*
 * Maps the primary record of a general-ledger account between TBLMUPLAN rows and the kernel's
 * MuplanTemelBilgi. GLAccounts holds it beside the supplementary record and hands each one to the
 * kernel through ModelCommon.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The primary info of a general-ledger account (table TBLMUPLAN, kernel object MuplanTemelBilgi).</summary>
    [DbTable("TBLMUPLAN", "HESAP_KODU")]
    public class GLAccountsPrimInfo : JModel
    {
        public string Hesap_Kodu { get; set; }

        public string HS_ADI { get; set; }

        public string HS_TIPI { get; set; }

        public int? DOVIZ_TIPI { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToJson(MuplanTemelBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref MuplanTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        /// <summary>
        /// Differs from ToCom only in passing true instead of false to ModelCommon.ToCom.
        /// </summary>
        public void ToComUpdated(ref MuplanTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
