using System;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of an exchange rate: its date and its currency (SIRA).</summary>
    public class ExRatesParam
    {
        public DateTime Date { get; set; }

        public int ForExsId { get; set; }
    }
}
