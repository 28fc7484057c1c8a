/*
 * One e-invoice envelope (TBLEFATZARF). Each column keeps its value in TBLBASE's store; the document
 * travels zipped in XMLBYTES, built by CreateParameters from XMLVERI when XMLBYTES is not set.
 */
using System;
using System.Runtime.InteropServices;
using Dorlevel.EFatura.Utils;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// An incoming (TIP 2) or outgoing (TIP 1) envelope. COM clients reach the columns by name through
    /// SetPropertyValue and GetPropertyValue.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATZARF : TBLBASE
    {
        /// <summary>
        /// Each property goes to the TBLBASE store under the literal name in its getter and setter,
        /// so that string, not the property name, is the key that by-name access has to use.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public int INCKEYNO
        {
            // An unset INCKEYNO reads as 0, the same as a stored 0; the store must hold a boxed
            // int, because unboxing neither widens nor narrows.
            get { var x = this.GetPropertyValue("INCKEYNO"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("INCKEYNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public short SUBE_KODU
        {
            // SUBE_KODU needs a boxed short; a boxed int from the store throws
            // InvalidCastException here.
            get { var x = this.GetPropertyValue("SUBE_KODU"); return x == null ? (short)0 : (short)x; }
            set { this.SetPropertyValue("SUBE_KODU", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string ZARFID
        {
            // ZARFID is free text; nothing in this class ties it to the REFZARFID of a response
            // row.
            get { var x = this.GetPropertyValue("ZARFID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ZARFID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_KODU
        {
            get { var x = this.GetPropertyValue("CARI_KODU"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_KODU", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime TARIH
        {
            // An unset TARIH reads as DateTime.MinValue, while GUNCELLEMETARIHI and the other
            // DateTime? columns read null.
            get { var x = this.GetPropertyValue("TARIH"); return x == null ? DateTime.MinValue : (DateTime)x; }
            set { this.SetPropertyValue("TARIH", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? GUNCELLEMETARIHI
        {
            // GUNCELLEMETARIHI changes only when a caller sets it; no setter here updates it when
            // other columns change.
            get { var x = this.GetPropertyValue("GUNCELLEMETARIHI"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("GUNCELLEMETARIHI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte ZARFTIP
        {
            // ZARFTIP and TIP are bytes that read 0 when unset, so 0 also means no type was given;
            // the class itself does not check the values 1 and 2 that its summary names.
            get { var x = this.GetPropertyValue("ZARFTIP"); return x == null ? (byte)0 : (byte)x; }
            set { this.SetPropertyValue("ZARFTIP", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte TIP
        {
            get { var x = this.GetPropertyValue("TIP"); return x == null ? (byte)0 : (byte)x; }
            set { this.SetPropertyValue("TIP", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string XMLVERI
        {
            // XMLVERI and XMLBYTES are stored apart: setting one leaves the other as it was, so
            // after XMLVERI changes, a filled XMLBYTES still wins in ConvertXmlBytesToXmlVeri.
            get { var x = this.GetPropertyValue("XMLVERI"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("XMLVERI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public short DURUM
        {
            // DURUM reads (short)0 when unset; the cast on the literal keeps both branches short
            // so that the conditional type-checks.
            get { var x = this.GetPropertyValue("DURUM"); return x == null ? (short)0 : (short)x; }
            set { this.SetPropertyValue("DURUM", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string ACIKLAMA
        {
            get { var x = this.GetPropertyValue("ACIKLAMA"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ACIKLAMA", value); }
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
            // Nullable date columns unbox a boxed DateTime straight into DateTime? and give null
            // when nothing is stored.
            get { var x = this.GetPropertyValue("KAYITTARIHI"); return x == null ? (DateTime?)null : (DateTime?)x; }
            // Setting null hands the store a null object, because an empty DateTime? boxes to
            // null.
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
        /// <summary>
        /// YEDEK1, 2, 9 and 10 are strings, 3 and 4 are int?, 5 and 6 are float?, and 7 and 8 are
        /// DateTime?; each of them reads null when unset.
        /// </summary>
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
            // YEDEK3 and YEDEK4 need a boxed int; an empty int? set here is stored as null and
            // reads back as null.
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
            // The float? columns need a boxed Single; a stored double or decimal fails the cast.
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
        [ComVisible(false)]
        [TableType]
        public byte PROFILEID
        {
            // PROFILEID reads 0 when unset, like the other byte columns.
            get { var x = this.GetPropertyValue("PROFILEID"); return x == null ? (byte)0 : (byte)x; }
            set { this.SetPropertyValue("PROFILEID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte[] XSLTVERI
        {
            // XSLTVERI stays raw bytes; no method here unzips or decodes it, unlike XMLBYTES.
            get { var x = this.GetPropertyValue("XSLTVERI"); return x == null ? null : (byte[])x; }
            set { this.SetPropertyValue("XSLTVERI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte[] XMLBYTES
        {
            // ConvertXmlBytesToXmlVeri reads these bytes as a zip archive; an empty array counts
            // the same as null there.
            get { var x = this.GetPropertyValue("XMLBYTES"); return x == null ? null : (byte[])x; }
            set { this.SetPropertyValue("XMLBYTES", value); }
        }

        /// <summary>
        /// Returns the document text: the first entry of the zip archive in XMLBYTES when that is
        /// filled, otherwise XMLVERI as stored.
        /// </summary>
        public string ConvertXmlBytesToXmlVeri()
        {
            // Example: an XMLBYTES of length 0 with XMLVERI set returns XMLVERI unchanged, while a
            // filled XMLBYTES is unzipped and XMLVERI is ignored even if the two differ. Each
            // mention of XMLBYTES is a new read from the store. An archive with no entries makes
            // First() throw InvalidOperationException, and nothing here catches it.
            return XMLBYTES != null && XMLBYTES.Length > 0 ? XmlZip.UnzipToString(XMLBYTES) : XMLVERI;
        }
    }
}
