// Stand-in for the ERP kernel COM library NetOpenX50: MuPlan, the general-ledger account record object: its
// primary part (table TBLMUPLAN) and its supplementary part (table TBLMUPLANEK).
using System;

namespace NetOpenX50
{
    /// <summary>A general-ledger account: primary and supplementary part, read, written and deleted together.</summary>
    public class MuPlan : TemelEkKayit<MuplanTemelBilgi, MuplanEkBilgi>
    {
        internal MuPlan(Sirket sirket) : base(new MuplanTemelBilgi(sirket), new MuplanEkBilgi(sirket), "HESAP_KODU")
        {
        }
    }

    /// <summary>The primary part of a general-ledger account (table TBLMUPLAN).</summary>
    public class MuplanTemelBilgi : KayitNesnesi
    {
        internal MuplanTemelBilgi(Sirket sirket) : base(sirket, "TBLMUPLAN", "MUPLAN", "HESAP_KODU")
        {
        }

        public string HESAP_KODU { get; set; }

        public string HS_ADI { get; set; }

        /// <summary>A (main account) or M (sub account).</summary>
        public string HS_TIPI { get; set; }

        public int? DOVIZ_TIPI { get; set; }

        public int? SUBE_KODU { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>Stamps who recorded the account and when, and its branch when none is given, then inserts it.</summary>
        public override void kayitYeni()
        {
            KAYITYAPANKUL = Sirket.KullaniciAdi;
            KAYITTARIHI = DateTime.Now;
            SUBE_KODU = SUBE_KODU ?? Sirket.SubeKodu;
            base.kayitYeni();
        }
    }

    /// <summary>The supplementary part of a general-ledger account (table TBLMUPLANEK).</summary>
    public class MuplanEkBilgi : KayitNesnesi
    {
        internal MuplanEkBilgi(Sirket sirket) : base(sirket, "TBLMUPLANEK", "MUPLANEK", "HESAP_KODU")
        {
        }

        public string HESAP_KODU { get; set; }

        public string KULL1S { get; set; }

        public string KULL2S { get; set; }

        public double? KULL1N { get; set; }
    }
}
