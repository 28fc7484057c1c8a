/*
 * One response (TBLEFATYANIT) to an envelope: REFZARFID names the envelope it answers, and YEDEK3
 * holds the key of the envelope that brought it in.
 */
using System;
using System.Runtime.InteropServices;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// A response row. COM clients reach the columns by name through SetPropertyValue and
    /// GetPropertyValue.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATYANIT : TBLBASE
    {
        /// <summary>
        /// ComVisible(false) keeps each column off the COM interface; the getters turn an absent
        /// stored value into the type's default, so an unset INCKEYNO reads as 0.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public int INCKEYNO
        {
            // The unboxing cast needs the store to hold exactly a boxed int; a boxed short or long
            // there throws InvalidCastException rather than converting.
            get { var x = this.GetPropertyValue("INCKEYNO"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("INCKEYNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YANITID
        {
            // Strings come back as stored or as null; the cast does not turn other stored types
            // into text.
            get { var x = this.GetPropertyValue("YANITID"); return x == null ? null : (String)x; }
            // The value is stored under the literal key "YANITID", so renaming the property would
            // not change the key used in the store.
            set { this.SetPropertyValue("YANITID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime TARIH
        {
            // TARIH is not nullable, so an unset value reads as DateTime.MinValue, unlike
            // KAYITTARIHI and DUZELTMETARIHI, which keep null.
            get { var x = this.GetPropertyValue("TARIH"); return x == null ? DateTime.MinValue : (DateTime)x; }
            set { this.SetPropertyValue("TARIH", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string XMLVERI
        {
            get { var x = this.GetPropertyValue("XMLVERI"); return x == null ? null : (String)x; }
            // XMLVERI holds the response text as a string; unlike the envelope class, this row has
            // no zipped byte column.
            set { this.SetPropertyValue("XMLVERI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public short DURUM
        {
            // DURUM reads 0 both when unset and when 0 was stored; the (short)0 literal keeps both
            // branches of the conditional short.
            get { var x = this.GetPropertyValue("DURUM"); return x == null ? (short)0 : (short)x; }
            set { this.SetPropertyValue("DURUM", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string ZARFID
        {
            get { var x = this.GetPropertyValue("ZARFID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ZARFID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string REFZARFID
        {
            // REFZARFID and ZARFID are plain strings here; nothing in this class checks that
            // either one matches an envelope row.
            get { var x = this.GetPropertyValue("REFZARFID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("REFZARFID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string KAYITYAPANKUL
        {
            get { var x = this.GetPropertyValue("KAYITYAPANKUL"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("KAYITYAPANKUL", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? KAYITTARIHI
        {
            // Nullable columns keep null when unset; a boxed DateTime in the store unboxes
            // straight into DateTime?.
            get { var x = this.GetPropertyValue("KAYITTARIHI"); return x == null ? (DateTime?)null : (DateTime?)x; }
            // Setting null passes a null object to the store, because an empty Nullable boxes to
            // null, so the getter then returns null again.
            set { this.SetPropertyValue("KAYITTARIHI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string DUZELTMEYAPANKUL
        {
            get { var x = this.GetPropertyValue("DUZELTMEYAPANKUL"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DUZELTMEYAPANKUL", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? DUZELTMETARIHI
        {
            get { var x = this.GetPropertyValue("DUZELTMETARIHI"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("DUZELTMETARIHI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK1
        {
            get { var x = this.GetPropertyValue("YEDEK1"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK2
        {
            get { var x = this.GetPropertyValue("YEDEK2"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? YEDEK3
        {
            // Like INCKEYNO, this cast needs exactly a boxed int in the store; when nothing is
            // stored it gives back an empty int?.
            get { var x = this.GetPropertyValue("YEDEK3"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("YEDEK3", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? YEDEK4
        {
            get { var x = this.GetPropertyValue("YEDEK4"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("YEDEK4", value); }
        }
        [ComVisible(false)]
        [TableType]
        public float? YEDEK5
        {
            // The float? columns need a boxed float (Single); a double from the store would fail
            // the unboxing cast.
            get { var x = this.GetPropertyValue("YEDEK5"); return x == null ? (float?)null : (float?)x; }
            set { this.SetPropertyValue("YEDEK5", value); }
        }
        [ComVisible(false)]
        [TableType]
        public float? YEDEK6
        {
            get { var x = this.GetPropertyValue("YEDEK6"); return x == null ? (float?)null : (float?)x; }
            set { this.SetPropertyValue("YEDEK6", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? YEDEK7
        {
            get { var x = this.GetPropertyValue("YEDEK7"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("YEDEK7", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? YEDEK8
        {
            // Each getter reads the store afresh, so two reads can differ if SetPropertyValue ran
            // between them.
            get { var x = this.GetPropertyValue("YEDEK8"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("YEDEK8", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK9
        {
            get { var x = this.GetPropertyValue("YEDEK9"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK9", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK10
        {
            get { var x = this.GetPropertyValue("YEDEK10"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK10", value); }
        }
    }
}
