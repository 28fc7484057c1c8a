/*
 * Maps a stock movement between this REST model and the kernel's StokHareket object. ToJson fills
 * the properties from a StokHareket through ModelCommon.FromCom. ToCom and ToComUpdated both write
 * them back through ModelCommon.ToCom and differ only in the flag they pass, false or true.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A stock movement (table TBLSTHAR, kernel object StokHareket), keyed by INCKEYNO.</summary>
    [DbTable("TBLSTHAR", "INCKEYNO")]
    public class ItemTransactions : JModel
    {
        public long? INCKEYNO { get; set; }

        public string STOK_KODU { get; set; }

        public DateTime? STHAR_TARIH { get; set; }

        public string STHAR_GCKOD { get; set; }

        public double? STHAR_GCMIK { get; set; }

        public double? STHAR_NF { get; set; }

        public string STHAR_ACIKLAMA { get; set; }

        public string FISNO { get; set; }

        public string STHAR_FTIRSIP { get; set; }

        public string STHAR_CARIKOD { get; set; }

        public int? DEPO_KODU { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToJson(StokHareket com)
        {
            ModelCommon.FromCom(this, com);
        }

        /// <summary>
        /// com is passed by ref but is not reassigned here, so the caller's variable keeps the same
        /// object after the call.
        /// </summary>
        public void ToCom(ref StokHareket com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref StokHareket com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
