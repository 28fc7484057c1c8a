/*
 * Holds one TBLISLETMELER record in the TBLBASE property store and builds DisplayValue from its
 * ISLETME_KODU and ADI to show the record as text.
 */
using System;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    [Serializable, System.Runtime.InteropServices.ComVisible(false)]
    public class TBLISLETMELER : TBLBASE
    {
        #region Properties

        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string ADI
        {
            get { return (string)GetPropertyValue("ADI"); }
            set { SetPropertyValue("ADI", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string AKTIF
        {
            // AKTIF is kept as text, not bool, and no getter here interprets it.
            get { return (string)GetPropertyValue("AKTIF"); }
            set { SetPropertyValue("AKTIF", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string C_YEDEK1
        {
            get { return (string)GetPropertyValue("C_YEDEK1"); }
            set { SetPropertyValue("C_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string C_YEDEK2
        {
            get { return (string)GetPropertyValue("C_YEDEK2"); }
            set { SetPropertyValue("C_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK1
        {
            get { return (decimal?)GetPropertyValue("F_YEDEK1"); }
            set { SetPropertyValue("F_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK2
        {
            get { return (decimal?)GetPropertyValue("F_YEDEK2"); }
            set { SetPropertyValue("F_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public Int16 ISLETME_KODU
        {
            // The (Int16)0 fallback is needed so the boxed default unboxes as Int16; a missing
            // code reads as 0.
            get { return (Int16)(GetPropertyValue("ISLETME_KODU") ?? (Int16)0); }
            set { SetPropertyValue("ISLETME_KODU", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string S_YEDEK1
        {
            get { return (string)GetPropertyValue("S_YEDEK1"); }
            set { SetPropertyValue("S_YEDEK1", value); }
        }

        /// <summary>
        /// Computed on each read and not stored, so it has no [TableType] attribute.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public string DisplayValue
        {
            // Code 5 with ADI "Main" gives "5-Main". The code -1 is left out, giving "-Main". A
            // missing code reads as 0 and shows as "0-Main", and a null ADI leaves only "5-".
            get { return string.Format("{0}-{1}", (ISLETME_KODU == -1 ? string.Empty : ISLETME_KODU.ToString()), ADI); }
        }

        #endregion

    }

}
