/*
 * Maps a project between this REST model and the kernel's Proje object through ModelCommon. ToJson
 * reads the properties with FromCom, while ToCom and ToComUpdated write them back and differ only
 * in passing false or true.
 */
using System;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A project (table TBLPROJE, kernel object Proje).</summary>
    [DbTable("TBLPROJE", "PROJE_KODU")]
    public class Project : JModel
    {
        public string PROJE_KODU { get; set; }

        public string PROJE_ACIKLAMA { get; set; }

        public DateTime? BASTARIH { get; set; }

        public DateTime? BITTARIH { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public void ToJson(Proje com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Proje com)
        {
            ModelCommon.ToCom(this, com, false);
        }

        public void ToComUpdated(ref Proje com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }
}
