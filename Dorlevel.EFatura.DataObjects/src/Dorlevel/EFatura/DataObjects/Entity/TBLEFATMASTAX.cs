/*
 * Holds one invoice tax line as named values in the property store inherited from TBLBASE. Each
 * property reads and writes its value under a key spelled exactly like the property, through
 * GetPropertyValue and SetPropertyValue. Getters cast the stored object straight to the property
 * type, so each value must be stored boxed as exactly that type. Properties that are not nullable
 * turn a missing value into a default instead of null.
 */
namespace Dorlevel.EFatura.DataObjects.Entity
{
    /// <summary>
    /// The class is visible to COM, but each property carries ComVisible(false), so COM clients see
    /// the type without these members.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TBLEFATMASTAX : TBLBASE
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? BASEUNITMEASURE
        {
            // The cast is an unboxing, so a value stored as double or int instead of decimal
            // throws InvalidCastException here; a missing value gives null.
            get { return (decimal?)GetPropertyValue("BASEUNITMEASURE"); }
            set { SetPropertyValue("BASEUNITMEASURE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? CALCULATIONSEQUENCENUMERIC
        {
            get { return (decimal?)GetPropertyValue("CALCULATIONSEQUENCENUMERIC"); }
            set { SetPropertyValue("CALCULATIONSEQUENCENUMERIC", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int EFATMASINC
        {
            // A missing value reads as 0 rather than throwing, because unboxing null to int would
            // fail.
            get { return (int)(GetPropertyValue("EFATMASINC") ?? 0); }
            set { SetPropertyValue("EFATMASINC", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string NAME
        {
            get { return (string)GetPropertyValue("NAME"); }
            set { SetPropertyValue("NAME", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? PERUNITAMOUNT
        {
            get { return (decimal?)GetPropertyValue("PERUNITAMOUNT"); }
            set { SetPropertyValue("PERUNITAMOUNT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? TAXABLEAMOUNT
        {
            get { return (decimal?)GetPropertyValue("TAXABLEAMOUNT"); }
            set { SetPropertyValue("TAXABLEAMOUNT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? TAXAMOUNT
        {
            get { return (decimal?)GetPropertyValue("TAXAMOUNT"); }
            set { SetPropertyValue("TAXAMOUNT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string TAXEXEMPTIONREASON
        {
            get { return (string)GetPropertyValue("TAXEXEMPTIONREASON"); }
            set { SetPropertyValue("TAXEXEMPTIONREASON", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? TAXEXEMPTIONREASONCODE
        {
            // Though declared nullable, this getter never returns null: a missing value is
            // replaced by a boxed 0 before the cast, so callers cannot tell an absent code from
            // code 0.
            get { return (int?)(GetPropertyValue("TAXEXEMPTIONREASONCODE") ?? 0); }
            set { SetPropertyValue("TAXEXEMPTIONREASONCODE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? TAXPERCENT
        {
            get { return (decimal?)GetPropertyValue("TAXPERCENT"); }
            set { SetPropertyValue("TAXPERCENT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string TAXTYPECODE
        {
            get { return (string)GetPropertyValue("TAXTYPECODE"); }
            set { SetPropertyValue("TAXTYPECODE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? TRANSACTIONCURRENCYTAXAMOUNT
        {
            get { return (decimal?)GetPropertyValue("TRANSACTIONCURRENCYTAXAMOUNT"); }
            set { SetPropertyValue("TRANSACTIONCURRENCYTAXAMOUNT", value); }
        }

        /// <summary>
        /// Sets nothing beyond what the TBLBASE constructor does, so every value comes from later
        /// setter calls.
        /// </summary>
        public TBLEFATMASTAX()
        {
        }
    }
}
