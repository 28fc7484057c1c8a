using NetOpenX50;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>A general-ledger voucher's key (month and number) and the design to print it with.</summary>
    public class GLSlipsPrintParam : GLSlipsParam
    {
        public int DesignNumber { get; set; }
    }

    /// <summary>A cheque/note portfolio document's key (type and number) and the design to print it with.</summary>
    public class CheckAndPNotesMainPrintParam : CheckAndPNotesMainParam
    {
        public int DesignNumber { get; set; }
    }

    /// <summary>A cash record (its SIRA), the design to print it with and the kind of print.</summary>
    public class SafeDepositPrintParam
    {
        public int Sira { get; set; }

        public int DesignNumber { get; set; }

        public TKasaBasimTipi PrintingType { get; set; }
    }

    /// <summary>A statement's key (series and number), the design to print it with and the names signed under it.</summary>
    public class StatementsHeaderPrintParam : StatementsHeaderParam
    {
        public int DesignNumber { get; set; }

        public string PersonPrepared { get; set; }

        public string PersonConfirmed { get; set; }

        public string PersonChecked { get; set; }
    }
}
