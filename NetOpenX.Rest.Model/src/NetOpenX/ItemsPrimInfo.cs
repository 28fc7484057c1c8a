/*
 * Carries the primary info of a stock card between REST JSON, database rows and the kernel's
 * StokTemelBilgi object. It can be filled from a NetRS recordset through ModelCommon.FromRS, or
 * from a StokTemelBilgi through ModelCommon.FromCom. It is written back through ModelCommon.ToCom,
 * with false from ToCom and true from ToComUpdated as the only difference between the two. The
 * DbTable attribute gives TBLSTSABIT as the table and STOK_KODU as its key column.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The primary info of a stock card (table TBLSTSABIT, kernel object StokTemelBilgi).</summary>
    [DbTable("TBLSTSABIT", "STOK_KODU")]
    public class ItemsPrimInfo : JModel
    {
        public string Stok_Kodu { get; set; }

        public string STOK_ADI { get; set; }

        public string GRUP_KODU { get; set; }

        public string OLCU_BR1 { get; set; }

        public double? SATIS_FIAT1 { get; set; }

        public double? ALIS_FIAT1 { get; set; }

        public double? KDV_ORANI { get; set; }

        public int? DEPO_KODU { get; set; }

        public int? SUBE_KODU { get; set; }

        public int? ISLETME_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToJson(NetRS rs)
        {
            ModelCommon.FromRS(this, rs);
        }

        public void ToJson(StokTemelBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref StokTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref StokTemelBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
