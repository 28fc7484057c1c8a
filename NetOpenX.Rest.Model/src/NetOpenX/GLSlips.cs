using System;
using System.Collections.Generic;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A general-ledger voucher (kernel object FisAna; listed from MUHFIS_BASLIK, one row per voucher of
    /// TBLMUHFIS), keyed by month and number, with its lines.
    /// </summary>
    [DbTable("MUHFIS_BASLIK", "AY_KODU, FISNO")]
    public class GLSlips : JModel
    {
        public GLSlips()
        {
            Details = new List<GLSlipLines>();
        }

        [DbField("AY_KODU")]
        public int? AyKodu { get; set; }

        [DbField("FISNO")]
        public string Fisno { get; set; }

        [DbField("TARIH")]
        public DateTime? Tarih { get; set; }

        public List<GLSlipLines> Details { get; set; }

        public void ToJson(FisAna com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref FisAna com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
