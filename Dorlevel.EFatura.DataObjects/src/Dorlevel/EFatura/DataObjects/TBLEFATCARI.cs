/*
 * One registered e-invoice user (DORLEVEL.TBLEFATCARI) as read by CompanyRepository.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// A registered e-invoice user: tax number or identity number, mailbox alias and title.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATCARI : TBLBASE
    {
        /// <summary>
        /// Each property below carries TableType, the marker CreateParameters looks for. Each is
        /// also hidden from COM by ComVisible(false), so COM callers cannot see these typed
        /// properties and work with the values by name through the base accessors instead.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public string IDENTIFIER
        {
            // A column that was never set, or was set to null, reads back as null. If a non-string
            // object was stored under this key, the cast throws InvalidCastException instead of
            // converting it.
            get { var x = this.GetPropertyValue("IDENTIFIER"); return x == null ? null : (String)x; }
            // The getter and setter share the key "IDENTIFIER", so renaming the column means
            // changing both strings together.
            set { this.SetPropertyValue("IDENTIFIER", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string ALIAS
        {
            get { var x = this.GetPropertyValue("ALIAS"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ALIAS", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string TITLE
        {
            get { var x = this.GetPropertyValue("TITLE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("TITLE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string EFATTYPE
        {
            get { var x = this.GetPropertyValue("EFATTYPE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("EFATTYPE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? TARIH
        {
            // Unboxing to DateTime? needs a boxed DateTime. A date stored as text throws
            // InvalidCastException here and is not parsed.
            get { var x = this.GetPropertyValue("TARIH"); return x == null ? (DateTime?)null : (DateTime?)x; }
            // Assigning null boxes to a null reference, so the getter above returns null again.
            set { this.SetPropertyValue("TARIH", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? PROFILEID
        {
            // The stored object must be a boxed byte. A boxed int holding 1 throws
            // InvalidCastException here, even though 1 fits in a byte.
            get { var x = this.GetPropertyValue("PROFILEID"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("PROFILEID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string UPDATE_KODU
        {
            get { var x = this.GetPropertyValue("UPDATE_KODU"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("UPDATE_KODU", value); }
        }
    }
}
