using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A cheque or note (kernel object CekSenet). Its table depends on the document type (TBLMCEK, TBLMSEN, TBLBCEK,
    /// TBLBSEN, all of the same columns); the one named here is the default.
    /// </summary>
    [DbTable("TBLMCEK", "SC_NO")]
    public class CheckAndPNotes : JModel
    {
        public string SC_NO { get; set; }

        public string SC_ALB_NO { get; set; }

        public string SC_SERINO { get; set; }

        public string SC_VERENK { get; set; }

        public string SC_BANKA { get; set; }

        public DateTime? SC_GIRTAR { get; set; }

        public DateTime? SC_VADE { get; set; }

        public double? SC_TUTAR { get; set; }

        public string SC_ACIKLAMA { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToCom(ref CekSenet com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
