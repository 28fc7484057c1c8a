/*
 * Copies an electronic document record to and from the kernel's EBelge through ModelCommon. Unlike
 * the JModel classes, it has no DbTable attribute and no DataRow fill, so it is read only from the
 * kernel object.
 */
using System;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>An electronic document record (kernel object EBelge, table TBLEBELGE).</summary>
    public class EDocument
    {
        public TEBelgeTip? Tip { get; set; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        public string ETTN { get; set; }

        public string Senaryo { get; set; }

        public string Durum { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToJson(EBelge com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref EBelge com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
