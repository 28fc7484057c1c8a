/*
 * One note of an invoice header (TBLEFATNOTES); EFATMASINC is the header's key.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// A header note. NOTE is bound as a CLOB on Oracle providers.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATNOTES : TBLBASE
    {
        /// <summary>
        /// EFATMASINC is int? here, so a note not yet tied to a header reads null rather than 0,
        /// unlike the header's INCKEYNO.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public int? EFATMASINC
        {
            get { var x = this.GetPropertyValue("EFATMASINC"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("EFATMASINC", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? TAG
        {
            // TAG needs a boxed int; a boxed short or long stored under "TAG" throws
            // InvalidCastException on read.
            get { var x = this.GetPropertyValue("TAG"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("TAG", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CAPTION
        {
            get { var x = this.GetPropertyValue("CAPTION"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CAPTION", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string DESCRIPTION
        {
            get { var x = this.GetPropertyValue("DESCRIPTION"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DESCRIPTION", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string NOTE
        {
            // NOTE is read with the same plain string cast as CAPTION and DESCRIPTION. This getter
            // only casts what was stored, so any CLOB binding happens elsewhere.
            get { var x = this.GetPropertyValue("NOTE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("NOTE", value); }
        }
    }
}
