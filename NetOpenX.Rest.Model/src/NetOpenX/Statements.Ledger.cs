/*
 * Holds one statement line and moves it to and from the kernel's Dekont through ModelCommon. The
 * DbTable key is given as a single comma-separated list of three columns, series, number and line.
 */
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A statement line: table TBLDEKONT, kernel object Dekont.</summary>
    [DbTable("TBLDEKONT", "Seri_No, Dekont_No, SIRA")]
    public partial class Statements : JModel
    {
        public string Seri_No { get; set; }

        public int? Dekont_No { get; set; }

        public int? SIRA { get; set; }

        /// <summary>
        /// The property name differs from its column, so DbField names DEKONT_TIP as the column.
        /// </summary>
        [DbField("DEKONT_TIP")]
        public TDekontTip? DekontTip { get; set; }

        public string KOD { get; set; }

        public string ACIKLAMA { get; set; }

        public double? BORC { get; set; }

        public double? ALACAK { get; set; }

        public void ToJson(Dekont com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Dekont com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
