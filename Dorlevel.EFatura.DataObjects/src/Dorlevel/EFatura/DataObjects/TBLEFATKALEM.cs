/*
 * Describes one invoice line whose column properties all keep their values in TBLBASE's name-keyed
 * store, so a line filled through its setters can be turned into command parameters by
 * CreateParameters. Each column property carries TableType and reads back with a cast to its
 * declared type. The three child lists of taxes, deliveries and notes carry no TableType and so
 * are never sent as parameters. The Add methods create each list on first use, so the lists stay
 * null until something is added. None of the names that CreateParameters treats specially appear
 * here, so every column is sent as stored.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using Dorlevel.EFatura.DataObjects.Entity;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// COM clients see the class, the Add methods and the inherited SetPropertyValue and
    /// GetPropertyValue, but not the typed column properties, so through COM columns are reached by
    /// name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TBLEFATKALEM : TBLBASE
    {
        /// <summary>
        /// Every column follows the same pattern: the getter reads the store by the property's own
        /// name and the setter writes it back. The string literal must stay identical to the
        /// property name, or both calls throw the field-not-found exception.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string ACIKLAMA
        {
            // A column that was never set, or was set to null, reads back as null.
            get { var x = this.GetPropertyValue("ACIKLAMA"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ACIKLAMA", value); }
        }
        /// <summary>
        /// C_YEDEK1, C_YEDEK2, S_YEDEK1 and S_YEDEK2 are plain string columns with no length limit
        /// applied here, unlike ISKACIK, STOK_KODU and SIPARISNO.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string C_YEDEK1
        {
            get { var x = this.GetPropertyValue("C_YEDEK1"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("C_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string C_YEDEK2
        {
            get { var x = this.GetPropertyValue("C_YEDEK2"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("C_YEDEK2", value); }
        }
        /// <summary>
        /// The getter unboxes straight to DateTime?, so a value stored through SetPropertyValue
        /// must be a DateTime; a date held as a string would throw InvalidCastException on read.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK1
        {
            get { var x = this.GetPropertyValue("D_YEDEK1"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("D_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK2
        {
            get { var x = this.GetPropertyValue("D_YEDEK2"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("D_YEDEK2", value); }
        }
        /// <summary>
        /// Integer columns unbox to int?, so the stored object must be a boxed int. A long or short
        /// passed to SetPropertyValue is accepted on write but throws when this property is read.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? EFATMASINC
        {
            get { var x = this.GetPropertyValue("EFATMASINC"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("EFATMASINC", value); }
        }
        /// <summary>
        /// Decimal columns need a boxed decimal; a stored double such as 1.5 throws on read rather
        /// than converting.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK1
        {
            get { var x = this.GetPropertyValue("F_YEDEK1"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("F_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK2
        {
            get { var x = this.GetPropertyValue("F_YEDEK2"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("F_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? I_YEDEK1
        {
            get { var x = this.GetPropertyValue("I_YEDEK1"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("I_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? I_YEDEK2
        {
            get { var x = this.GetPropertyValue("I_YEDEK2"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("I_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? IRSALIYE_TARIH
        {
            // Dates are stored as given, time of day included; nothing here strips or converts the
            // time part.
            get { var x = this.GetPropertyValue("IRSALIYE_TARIH"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("IRSALIYE_TARIH", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string IRSALIYENO
        {
            get { var x = this.GetPropertyValue("IRSALIYENO"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("IRSALIYENO", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string ISKACIK
        {
            get { var x = this.GetPropertyValue("ISKACIK"); return x == null ? null : (String)x; }
            // The setter stores whatever value.SafeSubstring(0, 100) returns rather than the raw
            // value, so reading back may give a different string than was assigned. Writing
            // through SetPropertyValue directly skips this step.
            set { this.SetPropertyValue("ISKACIK", value.SafeSubstring(0, 100)); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? ISKTUT
        {
            get { var x = this.GetPropertyValue("ISKTUT"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("ISKTUT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? KDV
        {
            get { var x = this.GetPropertyValue("KDV"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string OLCUBR
        {
            get { var x = this.GetPropertyValue("OLCUBR"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("OLCUBR", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string S_YEDEK1
        {
            get { var x = this.GetPropertyValue("S_YEDEK1"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("S_YEDEK1", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string S_YEDEK2
        {
            get { var x = this.GetPropertyValue("S_YEDEK2"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("S_YEDEK2", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string STOK_ADI
        {
            get { var x = this.GetPropertyValue("STOK_ADI"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("STOK_ADI", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string STOK_KODU
        {
            get { var x = this.GetPropertyValue("STOK_KODU"); return x == null ? null : (String)x; }
            // STOK_KODU goes through SafeSubstring(0, 35) on assignment, the same limit as
            // SIPARISNO.
            set { this.SetPropertyValue("STOK_KODU", value.SafeSubstring(0, 35)); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? STRA_BF
        {
            get { var x = this.GetPropertyValue("STRA_BF"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("STRA_BF", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? STRA_DOVFIAT
        {
            get { var x = this.GetPropertyValue("STRA_DOVFIAT"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("STRA_DOVFIAT", value); }
        }
        /// <summary>
        /// STRA_DOVTIP is byte?, so its stored value must be a boxed byte. Assigning an int such as
        /// 1 through SetPropertyValue is accepted, but reading this property then throws.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public byte? STRA_DOVTIP
        {
            get { var x = this.GetPropertyValue("STRA_DOVTIP"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("STRA_DOVTIP", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? STRA_GCMIK
        {
            get { var x = this.GetPropertyValue("STRA_GCMIK"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("STRA_GCMIK", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string URETICI_KODU
        {
            get { var x = this.GetPropertyValue("URETICI_KODU"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("URETICI_KODU", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string ALICI_STOK_KODU
        {
            // ALICI_STOK_KODU is stored as given, without the SafeSubstring step applied to
            // STOK_KODU.
            get { var x = this.GetPropertyValue("ALICI_STOK_KODU"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("ALICI_STOK_KODU", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? OIVORAN
        {
            get { var x = this.GetPropertyValue("OIVORAN"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("OIVORAN", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public decimal? OIVTUTAR
        {
            get { var x = this.GetPropertyValue("OIVTUTAR"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("OIVTUTAR", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string TAXEXEMPTIONREASON
        {
            // Stored independently of TAXEXEMPTIONREASONCODE, whose getter behaves differently
            // when unset.
            get { var x = this.GetPropertyValue("TAXEXEMPTIONREASON"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("TAXEXEMPTIONREASON", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? TAXEXEMPTIONREASONCODE
        {
            // Unlike the other nullable columns, the getter returns 0 when nothing is stored, so
            // code reading this property never sees null. CreateParameters reads the store
            // directly, so it still sends DBNull for an unset value.
            get { var x = this.GetPropertyValue("TAXEXEMPTIONREASONCODE"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("TAXEXEMPTIONREASONCODE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? IRSKONT
        {
            get { var x = this.GetPropertyValue("IRSKONT"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("IRSKONT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string SIPARISNO
        {
            get { var x = this.GetPropertyValue("SIPARISNO"); return x == null ? null : (String)x; }
            // Assigning null still calls SafeSubstring, since an extension method runs on a null
            // receiver; what gets stored then depends on SafeSubstring.
            set { this.SetPropertyValue("SIPARISNO", value.SafeSubstring(0, 35)); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public int? SIPKONT
        {
            // SIPKONT and IRSKONT follow the integer rule above: only a boxed int reads back
            // without throwing.
            get { var x = this.GetPropertyValue("SIPKONT"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("SIPKONT", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public DateTime? SIPARIS_TARIH
        {
            get { var x = this.GetPropertyValue("SIPARIS_TARIH"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("SIPARIS_TARIH", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDSTREET
        {
            get { var x = this.GetPropertyValue("DLVADDSTREET"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDSTREET", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDBUILDNAME
        {
            get { var x = this.GetPropertyValue("DLVADDBUILDNAME"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDBUILDNAME", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDBUILDNUMBER
        {
            get { var x = this.GetPropertyValue("DLVADDBUILDNUMBER"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDBUILDNUMBER", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDCITYNAME
        {
            get { var x = this.GetPropertyValue("DLVADDCITYNAME"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDCITYNAME", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDCOUNTRY
        {
            get { var x = this.GetPropertyValue("DLVADDCOUNTRY"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDCOUNTRY", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVSHPGOODCUSTOMID
        {
            get { var x = this.GetPropertyValue("DLVSHPGOODCUSTOMID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVSHPGOODCUSTOMID", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVSHPTRAMODECODE
        {
            get { var x = this.GetPropertyValue("DLVSHPTRAMODECODE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVSHPTRAMODECODE", value); }
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [TableType]
        public string DLVADDPOSTALZONE
        {
            get { var x = this.GetPropertyValue("DLVADDPOSTALZONE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVADDPOSTALZONE", value); }
        }

        /// <summary>
        /// The child lists are ordinary auto-properties outside the store. They carry no TableType,
        /// so CreateParameters skips them, and they are hidden from COM.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public List<TBLEFATKALEMTAX> TblEfatKalemTaxes { get; set; }
        [System.Runtime.InteropServices.ComVisible(false)]
        public List<TBLEFATKALEMDELIVERY> EfatKalemDeliveries { get; set; }

        [System.Runtime.InteropServices.ComVisible(false)]
        public List<TBLEFATKALEMNOTES> TblEfatKalemNotes { get; set; }

        /// <summary>
        /// Creates the list on first call, so a line with no deliveries keeps a null list, and code
        /// iterating EfatKalemDeliveries must allow for null. Null or repeated deliveries are
        /// appended without checks.
        /// </summary>
        public void AddDelivery(TBLEFATKALEMDELIVERY delivery)
        {
            if (EfatKalemDeliveries == null)
                EfatKalemDeliveries = new List<TBLEFATKALEMDELIVERY>();
            EfatKalemDeliveries.Add(delivery);
        }

        /// <summary>
        /// Uses the same lazy creation for TblEfatKalemTaxes; each call appends, so taxes keep the
        /// order they were added in.
        /// </summary>
        public void AddTax(TBLEFATKALEMTAX tax)
        {
            if (TblEfatKalemTaxes == null)
                TblEfatKalemTaxes = new List<TBLEFATKALEMTAX>();
            TblEfatKalemTaxes.Add(tax);
        }

        /// <summary>
        /// Appends to TblEfatKalemNotes, creating it on first use; assigning the property directly
        /// replaces any notes already added.
        /// </summary>
        public void AddNote(TBLEFATKALEMNOTES note)
        {
            if (TblEfatKalemNotes == null)
                TblEfatKalemNotes = new List<TBLEFATKALEMNOTES>();
            TblEfatKalemNotes.Add(note);
        }
    }
}
