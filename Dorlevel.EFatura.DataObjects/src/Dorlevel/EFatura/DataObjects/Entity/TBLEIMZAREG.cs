/*
 * Holds the signing and integrator settings for one SIRKET and ISLETME_KODU pair as named values
 * in the TBLBASE property store. Every stored property passes its own name as the key to
 * GetPropertyValue or SetPropertyValue and casts the returned object to its type, so the store
 * must hold values boxed as exactly those types. Nullable properties report a missing value as
 * null, while ISLETME_KODU, SEAL_USAGE and TEST fall back to 0 or false. Label is computed from
 * the two identifying values on each read and has no store key.
 */
using System;

namespace Dorlevel.EFatura.DataObjects.Entity
{
    /// <summary>
    /// Marked Serializable and visible to COM, while every member below is hidden from COM with
    /// ComVisible(false).
    /// </summary>
    [Serializable, System.Runtime.InteropServices.ComVisible(true)]
    public class TBLEIMZAREG : TBLBASE
    {
        #region Properties

        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string C_YEDEK1
        {
            // The C_, D_, F_, I_ and S_ properties differ only in type: C_ and S_ are strings, D_
            // DateTime?, F_ decimal? and I_ int?, each numbered 1 and 2.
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
        public int? CERTIFICATE_HANDLE
        {
            // The handle properties unbox to int?, so a value stored as long or as another numeric
            // type throws here; a missing value passes through as null.
            get { return (int?)GetPropertyValue("CERTIFICATE_HANDLE"); }
            set { SetPropertyValue("CERTIFICATE_HANDLE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string COMPUTERNAME
        {
            get { return (string)GetPropertyValue("COMPUTERNAME"); }
            set { SetPropertyValue("COMPUTERNAME", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK1
        {
            // Reading a D_ property unboxes to DateTime?, so a date stored as text throws here
            // rather than being parsed.
            get { return (DateTime?)GetPropertyValue("D_YEDEK1"); }
            set { SetPropertyValue("D_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK2
        {
            get { return (DateTime?)GetPropertyValue("D_YEDEK2"); }
            set { SetPropertyValue("D_YEDEK2", value); }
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
        public int? I_YEDEK1
        {
            get { return (int?)GetPropertyValue("I_YEDEK1"); }
            set { SetPropertyValue("I_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? I_YEDEK2
        {
            get { return (int?)GetPropertyValue("I_YEDEK2"); }
            set { SetPropertyValue("I_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public Int16? INTEGRATOR_BRANCH
        {
            // Unboxing requires a boxed Int16: an int stored under this key, even a small one such
            // as 2, throws InvalidCastException instead of converting.
            get { return (Int16?)GetPropertyValue("INTEGRATOR_BRANCH"); }
            set { SetPropertyValue("INTEGRATOR_BRANCH", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string INTEGRATOR_OLDDATA
        {
            get { return (string)GetPropertyValue("INTEGRATOR_OLDDATA"); }
            set { SetPropertyValue("INTEGRATOR_OLDDATA", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string INTEGRATOR_PASSWORD
        {
            get { return (string)GetPropertyValue("INTEGRATOR_PASSWORD"); }
            set { SetPropertyValue("INTEGRATOR_PASSWORD", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string INTEGRATOR_USER
        {
            get { return (string)GetPropertyValue("INTEGRATOR_USER"); }
            set { SetPropertyValue("INTEGRATOR_USER", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string INTEGRATOR_VERSION
        {
            get { return (string)GetPropertyValue("INTEGRATOR_VERSION"); }
            set { SetPropertyValue("INTEGRATOR_VERSION", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public Int16 ISLETME_KODU
        {
            // The fallback is written as (Int16)0 because a plain 0 is an int. Boxed as int, it
            // could not be unboxed to Int16, and a missing value would throw instead of reading as
            // 0.
            get { return (Int16)(GetPropertyValue("ISLETME_KODU") ?? (Int16)0); }
            set { SetPropertyValue("ISLETME_KODU", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? PRIVATEKEY_HANDLE
        {
            get { return (int?)GetPropertyValue("PRIVATEKEY_HANDLE"); }
            set { SetPropertyValue("PRIVATEKEY_HANDLE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? PUBLICKEY_HANDLE
        {
            get { return (int?)GetPropertyValue("PUBLICKEY_HANDLE"); }
            set { SetPropertyValue("PUBLICKEY_HANDLE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string S_YEDEK1
        {
            get { return (string)GetPropertyValue("S_YEDEK1"); }
            set { SetPropertyValue("S_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string S_YEDEK2
        {
            get { return (string)GetPropertyValue("S_YEDEK2"); }
            set { SetPropertyValue("S_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string SEAL_LIBRARY
        {
            get { return (string)GetPropertyValue("SEAL_LIBRARY"); }
            set { SetPropertyValue("SEAL_LIBRARY", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string SEAL_PASSWORD
        {
            get { return (string)GetPropertyValue("SEAL_PASSWORD"); }
            set { SetPropertyValue("SEAL_PASSWORD", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public bool SEAL_USAGE
        {
            // A missing value reads as false, so SEAL_USAGE stays false until a value is stored.
            get { return (bool)(GetPropertyValue("SEAL_USAGE") ?? false); }
            set { SetPropertyValue("SEAL_USAGE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string SIRKET
        {
            get { return (string)GetPropertyValue("SIRKET"); }
            set { SetPropertyValue("SIRKET", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? SLOTID
        {
            get { return (int?)GetPropertyValue("SLOTID"); }
            set { SetPropertyValue("SLOTID", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public bool TEST
        {
            // Same fallback as SEAL_USAGE: TEST reads false when nothing has been stored.
            get { return (bool)(GetPropertyValue("TEST") ?? false); }
            set { SetPropertyValue("TEST", value); }
        }

        /// <summary>
        /// Computed on every read from SIRKET and ISLETME_KODU, with no store key and no
        /// [TableType] attribute.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public string Label
        {
            // For SIRKET "ABC" and ISLETME_KODU 3 this gives "ABC_3". A null SIRKET formats as
            // empty text, giving "_3", and a missing code gives "ABC_0".
            get { return string.Format("{0}_{1}", SIRKET, ISLETME_KODU); }
        }

        #endregion

    }

}
