using NetOpenX50;

namespace NetOpenX.Rest.Model.Enums
{
    /// <summary>Document types the document lists are asked for (the kernel's types plus the warehouse slips' kinds).</summary>
    public enum JTFaturaTip
    {
        ftSFat = 1,
        ftAFat = 2,
        ftSIrs = 3,
        ftAIrs = 4,
        ftSSip = 6,
        ftASip = 7,
        ftLokalDepo = 8,
        ftDepo = 9,
        ftAmbarG = 10,
        ftAmbarC = 11
    }

    /// <summary>Kinds of an invoice (open account, closed, cash retail).</summary>
    public enum JTFaturaTipi
    {
        ftAcik = 1,
        ftKapali = 2,
        ftKasaPerakende = 3
    }

    /// <summary>
    /// The stored type code of a document type and the header and line tables its documents are kept in: orders in
    /// TBLSIPAMAS/TBLSIPATRA, every other type in TBLFATUIRS/TBLSTHAR.
    /// </summary>
    public static class JTFaturaTipExtensions
    {
        public static string GetValue(this JTFaturaTip? tip)
        {
            return tip == null ? "" : tip == JTFaturaTip.ftAmbarG ? "8" : tip == JTFaturaTip.ftAmbarC ? "9" : ((int)tip.Value).ToString();
        }

        public static string GetValue(this TFaturaTip? tip)
        {
            return ((JTFaturaTip?)tip).GetValue();
        }

        public static string GetTableName(this JTFaturaTip? tip)
        {
            return IsOrder(tip) ? "TBLSIPAMAS" : "TBLFATUIRS";
        }

        public static string GetSubTableName(this JTFaturaTip? tip)
        {
            return IsOrder(tip) ? "TBLSIPATRA" : "TBLSTHAR";
        }

        private static bool IsOrder(JTFaturaTip? tip)
        {
            return tip == JTFaturaTip.ftSSip || tip == JTFaturaTip.ftASip;
        }
    }
}
