/*
 * Holds one note row of an invoice line as typed properties backed by the base class's name-keyed
 * value store. The nullable ints EFATMASINC and TAG read as null when nothing is stored, the plain
 * ints INVOICELINEID and INCKEYNO read as 0, and the three text fields read as null. Each getter
 * unboxes the stored object directly, so it must already hold the exact property type.
 */
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    [ComVisible(true)]
    public class TBLEFATKALEMNOTES : TBLBASE
    {
        [ComVisible(false)]
        [TableType()]
        public int? EFATMASINC
        {
            get
            {
                object value = GetPropertyValue("EFATMASINC");
                // Unlike EFATMASINC on the delivery and tax rows, this one is int? and reads null
                // rather than 0 when unset; a boxed int unboxes to int? directly.
                return value != null ? (int?)value : default(int?);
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
        public string CAPTION
        {
            get
            {
                object value = GetPropertyValue("CAPTION");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("CAPTION", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string DESCRIPTION
        {
            get
            {
                object value = GetPropertyValue("DESCRIPTION");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("DESCRIPTION", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string NOTE
        {
            get
            {
                object value = GetPropertyValue("NOTE");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("NOTE", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public int? TAG
        {
            get
            {
                object value = GetPropertyValue("TAG");
                return value != null ? (int?)value : default(int?);
            }
            set
            {
                SetPropertyValue("TAG", value);
            }
        }


        [ComVisible(false)]
        [TableType()]
        public int INCKEYNO
        {
            get
            {
                object value = GetPropertyValue("INCKEYNO");
                // Reads 0 when unset, so a row with no stored key cannot be told apart from one
                // whose key is 0.
                return value != null ? (int)value : 0;
            }
            set
            {
                SetPropertyValue("INCKEYNO", value);
            }
        }

    }



}
