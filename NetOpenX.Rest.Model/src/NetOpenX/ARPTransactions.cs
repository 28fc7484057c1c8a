/*
 * Maps a current account movement between the TBLCAHAR row, read through JModel's DataRow fill,
 * and the kernel's CariHareket object. Every value-type property is nullable, so a value not given
 * stays null rather than 0 or DateTime.MinValue.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A current account movement (table TBLCAHAR, kernel object CariHareket), keyed by INC_KEY_NUMBER.</summary>
    [DbTable("TBLCAHAR", "INC_KEY_NUMBER")]
    public class ARPTransactions : JModel
    {
        public long? INC_KEY_NUMBER { get; set; }

        public string CARI_KOD { get; set; }

        public DateTime? TARIH { get; set; }

        public DateTime? VADE_TARIHI { get; set; }

        public string BELGE_TIPI { get; set; }

        public string BELGE_NO { get; set; }

        public string ACIKLAMA { get; set; }

        public double? BORC { get; set; }

        public double? ALACAK { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>
        /// This is the read direction, from the kernel into the model; the two methods below write
        /// the other way.
        /// </summary>
        public void ToJson(CariHareket com)
        {
            ModelCommon.FromCom(this, com);
        }

        /// <summary>
        /// Writes this model into a CariHareket by passing false to ModelCommon.ToCom. ToComUpdated
        /// makes the same call with true, so the method a caller picks is the only thing that sets
        /// that flag.
        /// </summary>
        public void ToCom(ref CariHareket com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref CariHareket com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
