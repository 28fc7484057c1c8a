/*
 * One line of a response (TBLEFATYANITKALEM); EFATYANITINC is the response's key.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// A response line: the answer given to one invoice line.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATYANITKALEM : TBLBASE
    {
        [ComVisible(false)]
        [TableType]
        public int EFATYANITINC
        {
            // EFATYANITINC reads 0 when unset, which a caller cannot tell from a stored 0; the
            // store must hold a boxed int.
            get { var x = this.GetPropertyValue("EFATYANITINC"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("EFATYANITINC", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string LINE_ID
        {
            get { var x = this.GetPropertyValue("LINE_ID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("LINE_ID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? LINE_EX_AMOUNT
        {
            // LINE_EX_AMOUNT needs a boxed decimal; a double from the store fails the unboxing
            // cast, and an unset value reads as null, not 0.
            get { var x = this.GetPropertyValue("LINE_EX_AMOUNT"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("LINE_EX_AMOUNT", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string LINE_DESCRIPTION
        {
            // Strings are neither trimmed nor checked for length on the way in or out.
            get { var x = this.GetPropertyValue("LINE_DESCRIPTION"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("LINE_DESCRIPTION", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string LINE_RESPONSE
        {
            // LINE_RESPONSE is kept as free text; the getter returns exactly what was stored, or
            // null.
            get { var x = this.GetPropertyValue("LINE_RESPONSE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("LINE_RESPONSE", value); }
        }
    }
}
