/*
 * Represents one tax entry of an invoice line: thirteen columns exposed as typed properties over
 * the base class's name-keyed store, read through GetPropertyValue and written through
 * SetPropertyValue. The seven decimal? amounts, percent and measures read as null when unset, the
 * two int keys read as 0, and the three text fields read as null; TAXEXEMPTIONREASONCODE is the
 * exception among the nullables and reads as 0. Every getter unboxes the stored object, so it must
 * hold the exact declared type.
 */
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    [ComVisible(true)]
    public class TBLEFATKALEMTAX : TBLBASE
    {
        [ComVisible(false)]
        [TableType()]
        public decimal? BASEUNITMEASURE
        {
            get
            {
                object value = GetPropertyValue("BASEUNITMEASURE");
                // The decimal? unboxing accepts only a boxed decimal; a boxed double or int stored
                // under this name throws InvalidCastException.
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("BASEUNITMEASURE", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? CALCULATIONSEQUENCENUMERIC
        {
            get
            {
                object value = GetPropertyValue("CALCULATIONSEQUENCENUMERIC");
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("CALCULATIONSEQUENCENUMERIC", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public int EFATMASINC
        {
            get
            {
                object value = GetPropertyValue("EFATMASINC");
                // Reads 0 when unset, like INVOICELINEID, so an unset key and a key of 0 look the
                // same.
                return value != null ? (int)value : 0;
            }
            set
            {
                SetPropertyValue("EFATMASINC", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public int INVOICELINEID
        {
            get
            {
                object value = GetPropertyValue("INVOICELINEID");
                return value != null ? (int)value : 0;
            }
            set
            {
                SetPropertyValue("INVOICELINEID", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string NAME
        {
            get
            {
                object value = GetPropertyValue("NAME");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("NAME", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? PERUNITAMOUNT
        {
            get
            {
                object value = GetPropertyValue("PERUNITAMOUNT");
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("PERUNITAMOUNT", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? TAXABLEAMOUNT
        {
            get
            {
                object value = GetPropertyValue("TAXABLEAMOUNT");
                // TAXABLEAMOUNT, TAXPERCENT, TAXAMOUNT and TRANSACTIONCURRENCYTAXAMOUNT are
                // independent stored values; nothing in this class derives one from another or
                // checks that they agree.
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("TAXABLEAMOUNT", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? TAXAMOUNT
        {
            get
            {
                object value = GetPropertyValue("TAXAMOUNT");
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("TAXAMOUNT", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string TAXEXEMPTIONREASON
        {
            get
            {
                object value = GetPropertyValue("TAXEXEMPTIONREASON");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("TAXEXEMPTIONREASON", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public int? TAXEXEMPTIONREASONCODE
        {
            get
            {
                object value = GetPropertyValue("TAXEXEMPTIONREASONCODE");
                // Unlike the other nullable properties, this getter never returns null: an unset
                // value becomes 0 before the cast to int?, so callers testing HasValue always see
                // true. A stored value must be a boxed int.
                return (int?)(value != null ? (int)value : 0);
            }
            set
            {
                // The setter stores null as given, so writing null and reading it back yields 0,
                // not null.
                SetPropertyValue("TAXEXEMPTIONREASONCODE", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? TAXPERCENT
        {
            get
            {
                object value = GetPropertyValue("TAXPERCENT");
                // Returned exactly as stored; nothing here scales it, so whatever form is written
                // is what is read.
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("TAXPERCENT", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string TAXTYPECODE
        {
            get
            {
                object value = GetPropertyValue("TAXTYPECODE");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("TAXTYPECODE", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal? TRANSACTIONCURRENCYTAXAMOUNT
        {
            get
            {
                object value = GetPropertyValue("TRANSACTIONCURRENCYTAXAMOUNT");
                return value != null ? (decimal?)value : default(decimal?);
            }
            set
            {
                SetPropertyValue("TRANSACTIONCURRENCYTAXAMOUNT", value);
            }
        }




    }
}
