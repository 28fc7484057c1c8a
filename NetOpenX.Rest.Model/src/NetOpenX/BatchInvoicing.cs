/*
 * Carries the settings and results of a TopluFatura run, which ModelCommon copies in both
 * directions. StrList turns the kernel's TStringList of made invoice numbers into an ordinary
 * List<string>.
 */
using System;
using System.Collections.Generic;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>Batch invoicing of open dispatches (kernel object TopluFatura).</summary>
    public class BatchInvoicing
    {
        /// <summary>
        /// FaturaTip is the only non-nullable setting, so a model that omits it still carries
        /// default(TFaturaTip).
        /// </summary>
        public TFaturaTip FaturaTip { get; set; }

        public string Seri { get; set; }

        public string CariKod { get; set; }

        public DateTime? BaslangicTarihi { get; set; }

        public DateTime? BitisTarihi { get; set; }

        public DateTime? FaturaTarihi { get; set; }

        public int? FaturaAdedi { get; set; }

        /// <summary>Numbers of the invoices made.</summary>
        public StrList Faturalasanlar { get; set; }

        public void ToJson(TopluFatura com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref TopluFatura com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }

    /// <summary>A list of strings read from the kernel.</summary>
    public class StrList : List<string>
    {
        /// <summary>
        /// Replaces the contents with the kernel list's strings, in order. Clear runs first, so a
        /// second call does not append. A TStringList with Count 3 gives the items from
        /// get_Strings(0), (1) and (2), and a Count of 0 leaves the list empty.
        /// </summary>
        public void ToJson(TStringList com)
        {
            Clear();
            for (int i = 0; i < com.Count; i++)
            {
                Add(com.get_Strings(i));
            }
        }
    }
}
