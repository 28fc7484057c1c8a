/*
 * Holds a producer receipt as a header, a list of lines and a line count. The whole object is
 * moved to and from the kernel's Mustahsil through ModelCommon, and ToCom passes true.
 */
using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A producer receipt (kernel object Mustahsil): its header and lines.</summary>
    public class ProducerReceipt
    {
        public ProducerReceiptHeader Ust { get; set; }

        public List<ProducerReceiptLines> Kalems { get; set; }

        /// <summary>
        /// KalemAdedi is a plain int, so it is 0 when not set.
        /// </summary>
        public int KalemAdedi { get; set; }

        public void ToJson(Mustahsil com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Mustahsil com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
