/*
 * Maps a currency between the KUR table, read through JModel's DataRow fill, and the kernel's
 * Doviz object. ToCom and ToComUpdated make the same ModelCommon.ToCom call and differ only in
 * passing false or true.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A currency (table KUR, kernel object Doviz), keyed by SIRA.</summary>
    [DbTable("KUR", "SIRA")]
    public class ForExs : JModel
    {
        public int? SIRA { get; set; }

        public string ISIM { get; set; }

        public string ACIKLAMA { get; set; }

        public void ToJson(Doviz com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Doviz com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Doviz com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
