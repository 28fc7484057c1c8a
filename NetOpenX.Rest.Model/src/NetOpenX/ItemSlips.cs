using System;
using System.Collections.Generic;
using System.Data;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>A document (kernel object Fatura): its header, lines, spare lines and quick collections.</summary>
    public class ItemSlips
    {
        public TFaturaTip? FaturaTip { get; set; }

        /// <summary>Number series of a new document when it has no number.</summary>
        public string Seri { get; set; }

        public bool? KasayaIslenmesin { get; set; }

        public ItemSlipsHeader FatUst { get; set; }

        public List<ItemSlipLines> Kalems { get; set; }

        public List<ItemSlipLines> YedekKalems { get; set; }

        public List<MixedReceipts> Tahsilats { get; set; }

        public void ToJson(Fatura com)
        {
            ModelCommon.FromCom(this, com);
        }

        /// <summary>
        /// The document object takes its type when the kernel makes it, and its switches (e-mail, cash register) are
        /// set by the business class under its own rules, so no document-level value is copied here.
        /// </summary>
        public void ToCom(ref Fatura com)
        {
        }
    }

    /// <summary>A document header (tables TBLFATUIRS, TBLSIPAMAS by type; kernel object FatUst).</summary>
    [DbTable("TBLFATUIRS", "Tip,FATIRS_NO,CariKod", Sort = "FATIRS_NO")]
    public class ItemSlipsHeader : JModel
    {
        public TFaturaTip? Tip { get; set; }

        public JTFaturaTipi? TIPI { get; set; }

        public string FATIRS_NO { get; set; }

        public string CariKod { get; set; }

        public DateTime? Tarih { get; set; }

        public string Aciklama { get; set; }

        public string YEDEK { get; set; }

        public bool? EfaturaCarisiMi { get; set; }

        public double? BRUTTUTAR { get; set; }

        public double? KDV { get; set; }

        public double? GENELTOPLAM { get; set; }

        public int? BAGLANTI_NO { get; set; }

        public string KAYNAK_BELGE_NO { get; set; }

        public string HEDEF_BELGE_NO { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        /// <summary>
        /// Fills the header from a row. Warehouse slips store the type codes 8 and 9; the spare mark YEDEK names them
        /// ('D' a warehouse receipt, none a warehouse issue, 'X' a warehouse transfer), as the list filters them.
        /// </summary>
        public new void ToJson(DataRow row)
        {
            base.ToJson(row);
            if (Tip == TFaturaTip.ftLokalDepo || Tip == TFaturaTip.ftDepo)
            {
                Tip = YEDEK == "D" ? TFaturaTip.ftAmbarG : YEDEK == null ? TFaturaTip.ftAmbarC : Tip;
            }
        }

        public void ToJson(FatUst com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref FatUst com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }

    /// <summary>A document line (tables TBLSTHAR, TBLSIPATRA by type; kernel object FatKalem).</summary>
    [DbTable("TBLSTHAR", "STra_FTIRSIP,STra_FATIRSNO,STra_ACIK,Sira", Sort = "Sira")]
    public class ItemSlipLines : JModel
    {
        public string STra_FTIRSIP { get; set; }

        public string STra_FATIRSNO { get; set; }

        public string STra_ACIK { get; set; }

        public int? Sira { get; set; }

        public string StokKodu { get; set; }

        public double? STra_GCMIK { get; set; }

        public double? STra_BF { get; set; }

        public double? STra_SatIsk { get; set; }

        public double? STra_NF { get; set; }

        public double? STra_KDV { get; set; }

        public double? STra_TUTAR { get; set; }

        public int? DEPO_KODU { get; set; }

        public DateTime? STra_TAR { get; set; }

        public string C_YEDEK6 { get; set; }

        public string ASORTI_KODU { get; set; }

        public string AOZ_DEGER_KODU { get; set; }

        public string KOLI_KODU { get; set; }

        /// <summary>"E" when the line's serials are given in KalemSeri.</summary>
        [DbIgnore]
        public string SeriTakibi { get; set; }

        public List<ItemSlipLineSeries> KalemSeri { get; set; }

        /// <summary>Row texts, positions 1 to 10.</summary>
        public List<string> SatirBaziAciks { get; set; }

        public List<ItemSlipLineAssortment> Asorti { get; set; }

        /// <summary>Copies the line's columns and its row texts.</summary>
        public void ToJson(FatKalem com)
        {
            ModelCommon.FromCom(this, com);
            var aciks = new List<string>();
            for (int i = 1; i <= 10; i++)
            {
                aciks.Add(com.get_SatirBaziAcik(i));
            }
            int son = aciks.FindLastIndex(a => !string.IsNullOrEmpty(a));
            SatirBaziAciks = son < 0 ? null : aciks.GetRange(0, son + 1);
        }

        public void ToCom(ref FatKalem com)
        {
            ModelCommon.ToCom(this, com, true);
        }
    }

    /// <summary>A set of an assortment booked on a line.</summary>
    public class ItemSlipLineAssortment
    {
        public string AsortiKod { get; set; }

        public string AozDegerKod { get; set; }

        public double SetMiktar { get; set; }

        public double Fiyat { get; set; }
    }
}
