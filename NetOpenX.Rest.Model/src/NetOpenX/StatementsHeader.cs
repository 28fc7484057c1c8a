using System;
using System.Collections.Generic;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A statement document (kernel object Dekomas; listed from DEKONT_BASLIK, one row per document of TBLDEKONT),
    /// keyed by series and number, with its lines.
    /// </summary>
    [DbTable("DEKONT_BASLIK", "Seri_No, Dekont_No")]
    public class StatementsHeader : JModel
    {
        public string Seri_No { get; set; }

        public int Dekont_No { get; set; }

        [DbField("TARIH")]
        public DateTime? Tarih { get; set; }

        public List<Statements> Kalemler { get; set; }

        public void ToJson(Dekomas com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Dekomas com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Dekomas com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
