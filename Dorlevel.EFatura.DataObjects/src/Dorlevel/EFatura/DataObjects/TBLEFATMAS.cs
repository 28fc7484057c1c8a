/*
 * The header of an invoice (TBLEFATMAS) with its lines, header taxes and header notes. EFATINCKEYNO
 * points at the TBLEFATURA row; the children get EFATMASINC from INCKEYNO when they are saved.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Dorlevel.EFatura.DataObjects.Entity;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// An invoice header. COM clients fill the child lists through AddKalem, AddTax and AddNote.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class TBLEFATMAS : TBLBASE
    {
        /// <summary>
        /// Like every column that follows, this one carries TableType, so CreateParameters includes
        /// it. The three child lists further down do not carry it.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public int INCKEYNO
        {
            // An unset key reads as 0, so a header whose key has not been assigned cannot be told
            // apart from one stored with key 0. The stored object must be a boxed int; a boxed
            // long or decimal throws InvalidCastException.
            get { var x = this.GetPropertyValue("INCKEYNO"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("INCKEYNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int EFATINCKEYNO
        {
            // The same 0-for-unset rule as INCKEYNO applies, so reading 0 here can mean the link
            // to the invoice row was never set.
            get { var x = this.GetPropertyValue("EFATINCKEYNO"); return x == null ? 0 : (int)x; }
            set { this.SetPropertyValue("EFATINCKEYNO", value); }
        }
        /// <summary>
        /// The string columns from here on follow one pattern: they read null when unset and throw
        /// InvalidCastException if anything other than a string was stored under their key.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public string FATIRS_NO
        {
            get { var x = this.GetPropertyValue("FATIRS_NO"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("FATIRS_NO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARIKOD
        {
            get { var x = this.GetPropertyValue("CARIKOD"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARIKOD", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string FTIRSIP
        {
            get { var x = this.GetPropertyValue("FTIRSIP"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("FTIRSIP", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_ISIM
        {
            get { var x = this.GetPropertyValue("CARI_ISIM"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_ISIM", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? TARIH
        {
            // TARIH is nullable here and reads null when unset, unlike TBLEFATURA.TARIH, which
            // falls back to DateTime.MinValue.
            get { var x = this.GetPropertyValue("TARIH"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("TARIH", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? DOVIZTIP
        {
            // DOVIZTIP must hold a boxed byte. Storing a boxed int 2 makes this getter throw, even
            // though 2 fits in a byte.
            get { var x = this.GetPropertyValue("DOVIZTIP"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("DOVIZTIP", value); }
        }
        /// <summary>
        /// The amount columns from DOVIZTUTAR through KDV7T are all decimal?. None of them is
        /// derived from another here, so GENELTOPLAM, BRUTTUTAR, KDV and the numbered pairs hold
        /// only what callers stored.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public decimal? DOVIZTUTAR
        {
            // Unboxing needs a boxed decimal. A boxed double 12.5 throws InvalidCastException
            // instead of becoming 12.5m.
            get { var x = this.GetPropertyValue("DOVIZTUTAR"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("DOVIZTUTAR", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? GENELTOPLAM
        {
            get { var x = this.GetPropertyValue("GENELTOPLAM"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("GENELTOPLAM", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? BRUTTUTAR
        {
            get { var x = this.GetPropertyValue("BRUTTUTAR"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("BRUTTUTAR", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? DOVIZBRUTTUTAR
        {
            get { var x = this.GetPropertyValue("DOVIZBRUTTUTAR"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("DOVIZBRUTTUTAR", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV
        {
            get { var x = this.GetPropertyValue("KDV"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? DOVIZKDV
        {
            get { var x = this.GetPropertyValue("DOVIZKDV"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("DOVIZKDV", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? OTV
        {
            get { var x = this.GetPropertyValue("OTV"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("OTV", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? DOVIZOTV
        {
            get { var x = this.GetPropertyValue("DOVIZOTV"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("DOVIZOTV", value); }
        }
        /// <summary>
        /// KDV1O to KDV7T form seven O/T pairs, each kept under its own key. A caller filling pair
        /// 3 sets KDV3O and KDV3T separately, and any member left unset reads null, not 0.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public decimal? KDV1O
        {
            get { var x = this.GetPropertyValue("KDV1O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV1O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV1T
        {
            get { var x = this.GetPropertyValue("KDV1T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV1T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV2O
        {
            get { var x = this.GetPropertyValue("KDV2O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV2O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV2T
        {
            get { var x = this.GetPropertyValue("KDV2T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV2T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV3O
        {
            get { var x = this.GetPropertyValue("KDV3O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV3O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV3T
        {
            get { var x = this.GetPropertyValue("KDV3T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV3T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV4O
        {
            get { var x = this.GetPropertyValue("KDV4O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV4O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV4T
        {
            get { var x = this.GetPropertyValue("KDV4T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV4T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV5O
        {
            get { var x = this.GetPropertyValue("KDV5O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV5O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV5T
        {
            get { var x = this.GetPropertyValue("KDV5T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV5T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV6O
        {
            get { var x = this.GetPropertyValue("KDV6O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV6O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV6T
        {
            get { var x = this.GetPropertyValue("KDV6T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV6T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV7O
        {
            get { var x = this.GetPropertyValue("KDV7O"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV7O", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? KDV7T
        {
            get { var x = this.GetPropertyValue("KDV7T"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("KDV7T", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_VERGINUMARASI
        {
            get { var x = this.GetPropertyValue("CARI_VERGINUMARASI"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_VERGINUMARASI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_TCKIMLIKNO
        {
            get { var x = this.GetPropertyValue("CARI_TCKIMLIKNO"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_TCKIMLIKNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_VERGIDAIRESI
        {
            get { var x = this.GetPropertyValue("CARI_VERGIDAIRESI"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_VERGIDAIRESI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_ADRES
        {
            get { var x = this.GetPropertyValue("CARI_ADRES"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_ADRES", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_ULKEKODU
        {
            get { var x = this.GetPropertyValue("CARI_ULKEKODU"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_ULKEKODU", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_IL
        {
            get { var x = this.GetPropertyValue("CARI_IL"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_IL", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string CARI_ILCE
        {
            get { var x = this.GetPropertyValue("CARI_ILCE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("CARI_ILCE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? DURUM
        {
            // DURUM is byte? here and reads null when unset, while TBLEFATURA.DURUM is a plain
            // byte that reads 0.
            get { var x = this.GetPropertyValue("DURUM"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("DURUM", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string UUID
        {
            get { var x = this.GetPropertyValue("UUID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("UUID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string SENDERNAME
        {
            get { var x = this.GetPropertyValue("SENDERNAME"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("SENDERNAME", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string SENDERVNO
        {
            get { var x = this.GetPropertyValue("SENDERVNO"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("SENDERVNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? RESPONSECODE
        {
            // Unboxing needs a boxed int. A boxed short or long stored under RESPONSECODE throws
            // when read.
            get { var x = this.GetPropertyValue("RESPONSECODE"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("RESPONSECODE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK11
        {
            get { var x = this.GetPropertyValue("YEDEK11"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK11", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string YEDEK12
        {
            get { var x = this.GetPropertyValue("YEDEK12"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("YEDEK12", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? PROFILEID
        {
            get { var x = this.GetPropertyValue("PROFILEID"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("PROFILEID", value); }
        }
        [ComVisible(false)]
        [TableType]
        public short? SUBE_KODU
        {
            // SUBE_KODU is short? on the header but short on TBLEFATURA. A boxed int stored here
            // throws InvalidCastException when read.
            get { var x = this.GetPropertyValue("SUBE_KODU"); return x == null ? (short?)null : (short?)x; }
            set { this.SetPropertyValue("SUBE_KODU", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string SIPARISNO
        {
            get { var x = this.GetPropertyValue("SIPARISNO"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("SIPARISNO", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? SIPARIS_TARIH
        {
            // SIPARIS_TARIH is independent of TARIH; nothing here checks any order between the two
            // dates.
            get { var x = this.GetPropertyValue("SIPARIS_TARIH"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("SIPARIS_TARIH", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? TIPI
        {
            get { var x = this.GetPropertyValue("TIPI"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("TIPI", value); }
        }
        [ComVisible(false)]
        [TableType]
        public byte? OTVTIP
        {
            get { var x = this.GetPropertyValue("OTVTIP"); return x == null ? (byte?)null : (byte?)x; }
            set { this.SetPropertyValue("OTVTIP", value); }
        }
        /// <summary>
        /// The C_, D_, F_, I_ and S_ groups each hold two columns of one type (string, DateTime?,
        /// decimal?, int? and string). Each is read with the same exact-type unboxing rule as the
        /// columns above.
        /// </summary>
        [ComVisible(false)]
        [TableType]
        public string C_YEDEK1
        {
            get { var x = this.GetPropertyValue("C_YEDEK1"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("C_YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string C_YEDEK2
        {
            get { var x = this.GetPropertyValue("C_YEDEK2"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("C_YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK1
        {
            get { var x = this.GetPropertyValue("D_YEDEK1"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("D_YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public DateTime? D_YEDEK2
        {
            get { var x = this.GetPropertyValue("D_YEDEK2"); return x == null ? (DateTime?)null : (DateTime?)x; }
            set { this.SetPropertyValue("D_YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK1
        {
            get { var x = this.GetPropertyValue("F_YEDEK1"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("F_YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public decimal? F_YEDEK2
        {
            get { var x = this.GetPropertyValue("F_YEDEK2"); return x == null ? (decimal?)null : (decimal?)x; }
            set { this.SetPropertyValue("F_YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? I_YEDEK1
        {
            get { var x = this.GetPropertyValue("I_YEDEK1"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("I_YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? I_YEDEK2
        {
            get { var x = this.GetPropertyValue("I_YEDEK2"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("I_YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string S_YEDEK1
        {
            get { var x = this.GetPropertyValue("S_YEDEK1"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("S_YEDEK1", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string S_YEDEK2
        {
            get { var x = this.GetPropertyValue("S_YEDEK2"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("S_YEDEK2", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string TAXEXEMPTIONREASON
        {
            get { var x = this.GetPropertyValue("TAXEXEMPTIONREASON"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("TAXEXEMPTIONREASON", value); }
        }
        [ComVisible(false)]
        [TableType]
        public int? TAXEXEMPTIONREASONCODE
        {
            // TAXEXEMPTIONREASON and TAXEXEMPTIONREASONCODE are stored under separate keys, and
            // nothing here keeps the text and the number in step. The code must be a boxed int.
            get { var x = this.GetPropertyValue("TAXEXEMPTIONREASONCODE"); return x == null ? (int?)null : (int?)x; }
            set { this.SetPropertyValue("TAXEXEMPTIONREASONCODE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string PAYMENTMEANSCODE
        {
            get { var x = this.GetPropertyValue("PAYMENTMEANSCODE"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("PAYMENTMEANSCODE", value); }
        }
        [ComVisible(false)]
        [TableType]
        public string DLVTERMSID
        {
            get { var x = this.GetPropertyValue("DLVTERMSID"); return x == null ? null : (String)x; }
            set { this.SetPropertyValue("DLVTERMSID", value); }
        }

        /// <summary>
        /// The child lists carry no TableType, so CreateParameters skips them; they stay null until
        /// something is added.
        /// </summary>
        [ComVisible(false)]
        public List<TBLEFATKALEM> TblEfatKalems { get; set; }
        /// <summary>
        /// Like TblEfatKalems, this list has no TableType and starts null. Code that reads it must
        /// allow for null when no tax has been added.
        /// </summary>
        [ComVisible(false)]
        public List<TBLEFATMASTAX> TblEfatMasTaxes { get; set; }
        /// <summary>
        /// Notes likewise start null, so a header with no notes keeps null here rather than an
        /// empty list.
        /// </summary>
        [ComVisible(false)]
        public List<TBLEFATNOTES> TblEfatNotes { get; set; }

        /// <summary>
        /// Appends a line, creating the list on first use.
        /// </summary>
        public void AddKalem(TBLEFATKALEM kalem)
        {
            // The null test makes the first call create the list. If a caller later sets
            // TblEfatKalems to null, the next AddKalem starts a fresh empty list, and the earlier
            // lines are no longer reachable from this header.
            if (TblEfatKalems == null)
                TblEfatKalems = new List<TBLEFATKALEM>();
            // List.Add accepts null and duplicates, so both are stored as given. For example,
            // adding one line instance twice gives Count 2, with both entries the same object.
            TblEfatKalems.Add(kalem);
        }

        /// <summary>
        /// Appends a header tax, creating the list on first use.
        /// </summary>
        public void AddTax(TBLEFATMASTAX tax)
        {
            // A list assigned through the TblEfatMasTaxes setter is used as is: AddTax appends to
            // that same list object, not to a copy.
            if (TblEfatMasTaxes == null)
                TblEfatMasTaxes = new List<TBLEFATMASTAX>();
            // Insertion order is kept, so the taxes come out in the order AddTax was called.
            TblEfatMasTaxes.Add(tax);
        }

        /// <summary>
        /// Appends a header note, creating the list on first use.
        /// </summary>
        public void AddNote(TBLEFATNOTES note)
        {
            // Lazy creation works as in the other two Add methods: the list is created here only
            // together with the note being added.
            if (TblEfatNotes == null)
                TblEfatNotes = new List<TBLEFATNOTES>();
            // A null note is appended like any other entry.
            TblEfatNotes.Add(note);
        }
    }
}
