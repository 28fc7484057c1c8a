/*
 * Lists a TBLSIRKET company row and is filled only from a NetRS record set or a DataRow. It has no
 * ToCom, so nothing here writes a company back.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A company the service can open (table TBLSIRKET).</summary>
    [DbTable("TBLSIRKET", "SIRKET")]
    public class CompaniesInfo : JModel
    {
        public string SIRKET { get; set; }

        public string ACIKLAMA { get; set; }

        public JTVTTipi? VT_TIPI { get; set; }

        public void ToJson(NetRS rs)
        {
            ModelCommon.FromRS(this, rs);
        }
    }
}
