using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A workflow object (table TBLISAKIS, kernel object WFTObject): its steps, the step it stands on and its state
    /// (B waiting, D under way, T done), who ran it last and when.
    /// </summary>
    [DbTable("TBLISAKIS", "ISAKIS_KODU")]
    public class WorkFlow : JModel
    {
        public string ISAKIS_KODU { get; set; }

        public string ACIKLAMA { get; set; }

        public int? ADIM_SAYISI { get; set; }

        public int? ADIM { get; set; }

        public string DURUM { get; set; }

        public DateTime? SON_CALISMA { get; set; }

        public string CALISTIRAN { get; set; }

        public void ToJson(WFTObject com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref WFTObject com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
