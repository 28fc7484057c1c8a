/*
 * Exposes five columns of a table row as typed properties, each of which stores and fetches its
 * value by column name through the base class's GetPropertyValue and SetPropertyValue rather than
 * through a backing field. The three string properties and the two short? properties all read as
 * null when nothing is stored under their name.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    [Serializable]
    [ComVisible(false)]
    public class SIRKETLER30 : TBLBASE
    {
        [ComVisible(false)]
        [TableType()]
        public string DEVSIRKET
        {
            get
            {
                object value = GetPropertyValue("DEVSIRKET");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("DEVSIRKET", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public short? DEVYIL
        {
            get
            {
                object value = GetPropertyValue("DEVYIL");
                // The stored object must be a boxed short for this unboxing cast to succeed; a
                // boxed int or decimal, such as a raw database numeric, throws
                // InvalidCastException instead of converting.
                return value != null ? (short?)value : default(short?);
            }
            set
            {
                SetPropertyValue("DEVYIL", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string SADECEOKU
        {
            get
            {
                object value = GetPropertyValue("SADECEOKU");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("SADECEOKU", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public string SIRKET
        {
            get
            {
                object value = GetPropertyValue("SIRKET");
                return value != null ? (string)value : null;
            }
            set
            {
                SetPropertyValue("SIRKET", value);
            }
        }

        [ComVisible(false)]
        [TableType()]
        public short? SIRKETYILI
        {
            get
            {
                object value = GetPropertyValue("SIRKETYILI");
                // Same unboxing rule as DEVYIL: only a boxed short converts.
                return value != null ? (short?)value : default(short?);
            }
            set
            {
                SetPropertyValue("SIRKETYILI", value);
            }
        }


    }


}
