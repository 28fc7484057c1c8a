/*
 * Holds one TBLEVRAK record as named values in the TBLBASE property store, including the byte
 * content BILGI next to its own BILGIBOYUT count. Each property reads and writes under its own
 * name and casts to its declared type, so values must be stored boxed as those exact types, and
 * non-nullable ones read 0 when missing.
 */
using System;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    /// <summary>
    /// Unlike TBLEFATMASTAX and TBLEIMZAREG, this class is hidden from COM as a whole.
    /// </summary>
    [Serializable, System.Runtime.InteropServices.ComVisible(false)]
    public class TBLEVRAK : TBLBASE
    {
        #region Properties

        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string ACIKLAMA
        {
            get { return (string)GetPropertyValue("ACIKLAMA"); }
            set { SetPropertyValue("ACIKLAMA", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public byte[] BILGI
        {
            // Setting BILGI does not touch BILGIBOYUT. The two are stored under separate keys, so
            // whoever sets them must keep them consistent.
            get { return (byte[])GetPropertyValue("BILGI"); }
            set { SetPropertyValue("BILGI", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int BILGIBOYUT
        {
            // Reads 0 when nothing is stored, which cannot be told apart from a stored count of 0.
            get { return (int)(GetPropertyValue("BILGIBOYUT") ?? 0); }
            set { SetPropertyValue("BILGIBOYUT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DOSYAADI
        {
            get { return (string)GetPropertyValue("DOSYAADI"); }
            set { SetPropertyValue("DOSYAADI", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? DUZELTTAR
        {
            get { return (DateTime?)GetPropertyValue("DUZELTTAR"); }
            set { SetPropertyValue("DUZELTTAR", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public byte? EVRAKTIPI
        {
            // Unboxes to byte?, so a code stored as int, even 1, throws rather than converting.
            get { return (byte?)GetPropertyValue("EVRAKTIPI"); }
            set { SetPropertyValue("EVRAKTIPI", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int KAYITNO
        {
            get { return (int)(GetPropertyValue("KAYITNO") ?? 0); }
            set { SetPropertyValue("KAYITNO", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? KAYITTAR
        {
            get { return (DateTime?)GetPropertyValue("KAYITTAR"); }
            set { SetPropertyValue("KAYITTAR", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string KOD
        {
            get { return (string)GetPropertyValue("KOD"); }
            set { SetPropertyValue("KOD", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? KULID
        {
            get { return (int?)GetPropertyValue("KULID"); }
            set { SetPropertyValue("KULID", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public byte TABLOTIPI
        {
            // The fallback is cast to byte so the boxed default unboxes as byte; a plain int 0
            // would throw whenever the key is missing.
            get { return (byte)(GetPropertyValue("TABLOTIPI") ?? (byte)0); }
            set { SetPropertyValue("TABLOTIPI", value); }
        }

        #endregion

    }

}
