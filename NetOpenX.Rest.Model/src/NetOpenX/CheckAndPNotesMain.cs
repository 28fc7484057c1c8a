using System.Collections.Generic;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A cheque/note portfolio document of a type (kernel object CekSenetAna) with its documents.</summary>
    public class CheckAndPNotesMain
    {
        public JTCekSenType? Tip { get; set; }

        public string BordroNo { get; set; }

        public bool OtoNumaraGetir { get; set; }

        public TEvrakKaydetmeTip? CekSenEvrakKaydetmeTip { get; set; }

        public List<CheckAndPNotes> Evraklar { get; set; }

        public void ToCom(ref CekSenetAna com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
