/*
 * Maps the delivery columns of one invoice line to typed properties whose values live in the base
 * class's name-keyed store, reached through GetPropertyValue and SetPropertyValue. The two int
 * properties and the decimal quantity are plain value types, so a missing value reads as 0 and
 * cannot be told apart from a stored 0; the string properties read as null.
 */
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    [ComVisible(true)]
    public class TBLEFATKALEMDELIVERY : TBLBASE
    {

        [ComVisible(false)]
        [TableType()]
        public int EFATMASINC
        {
            get
            {
                object value = GetPropertyValue("EFATMASINC");
                // Returns 0 when nothing is stored; a stored value must be a boxed int, since
                // unboxing to int fails for other numeric types.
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
        public string DLVSHPTRAHNDACTID
        {
            get
            {
                object value = GetPropertyValue("DLVSHPTRAHNDACTID");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("DLVSHPTRAHNDACTID", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public decimal DLVSHPTRAHNDACTQUANTITY
        {
            get
            {
                object value = GetPropertyValue("DLVSHPTRAHNDACTQUANTITY");
                // The literal 0 converts implicitly to decimal here; a stored value must be a
                // boxed decimal, so a boxed double or int throws on unboxing.
                return value != null ? (decimal)value : 0;
            }
            set
            {
                SetPropertyValue("DLVSHPTRAHNDACTQUANTITY", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string DLVSHPTRAHNDACTPCKTYPCODE
        {
            get
            {
                object value = GetPropertyValue("DLVSHPTRAHNDACTPCKTYPCODE");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("DLVSHPTRAHNDACTPCKTYPCODE", value);
            }
        }
    }
}
