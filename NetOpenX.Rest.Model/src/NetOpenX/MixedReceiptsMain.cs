/*
 * Models a quick collection document together with its list of collection lines, moved to and from
 * the kernel's HizliTahsilatAna through ModelCommon. It has a single ToCom, and that method always
 * passes true.
 */
using System;
using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A quick (mixed) collection document of a cash box and an account (kernel object HizliTahsilatAna).</summary>
    public class MixedReceiptsMain
    {
        public string KasaKod { get; set; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        /// <summary>
        /// Unlike the other dates here, IslemTarihi is not nullable, so it holds DateTime.MinValue
        /// when nothing sets it.
        /// </summary>
        public DateTime IslemTarihi { get; set; }

        public string Aciklama { get; set; }

        public string KayitYapanKul { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public List<MixedReceipts> Tahsilats { get; set; }

        public void ToJson(HizliTahsilatAna com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref HizliTahsilatAna com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
