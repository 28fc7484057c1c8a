/*
 * Carries a stock card's supplementary fields between REST JSON, database rows and the kernel's
 * StokEkBilgi object. It is filled either from a NetRS recordset through ModelCommon.FromRS or
 * from a StokEkBilgi through ModelCommon.FromCom. It is written back through ModelCommon.ToCom,
 * with ToCom passing false and ToComUpdated passing true.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>The supplementary info of a stock card (table TBLSTSABITEK, kernel object StokEkBilgi).</summary>
    [DbTable("TBLSTSABITEK", "STOK_KODU")]
    public class ItemsSuppInfo : JModel
    {
        public string Stok_Kodu { get; set; }

        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public string KULL3S { get; set; }

        public double? KULL1N { get; set; }

        public double? KULL2N { get; set; }

        public void ToJson(NetRS rs)
        {
            ModelCommon.FromRS(this, rs);
        }

        public void ToJson(StokEkBilgi com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref StokEkBilgi com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref StokEkBilgi com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
