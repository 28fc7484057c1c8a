/*
 * One row of the e-invoice log (TBLEFATURALOG).
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// A log message and its time.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATURALOG : TBLBASE
    {
        /// <summary>
        /// Hidden from COM, like every column here; the getter hands back null while the store
        /// holds no value.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public string INFOLOG
        {
            get { var x = this.GetPropertyValue("INFOLOG"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("INFOLOG", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime TARIH
        {
            // An unset date reads as DateTime.MinValue, so a caller cannot tell it apart from a
            // stored MinValue.
            get { var x = this.GetPropertyValue("TARIH"); return x == null ? DateTime.MinValue : (DateTime)x; }
            set { this.SetPropertyValue("TARIH", value); }
        }
    }
}
