using System;
using System.Collections.Generic;
using System.Linq;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Model.Enums;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A finished-goods receipt (table TBLSERBESTUSK, kernel object SerbestUSK) with its product serials and its
    /// consumption lines; the posted lines are matched with the receipt's lines through LoadDic/ItemExists/GetItem,
    /// and those matching none are GetNewItems.
    /// </summary>
    [DbTable("TBLSERBESTUSK", "UretSon_FisNo")]
    public class FinishedGoodsReceiptWChanges : JModel
    {
        private Dictionary<int, FinishedGoodsReceiptWChangesLines> kalemler;
        private HashSet<FinishedGoodsReceiptWChangesLines> eslesenler;

        public string UretSon_FisNo { get; set; }

        public DateTime? UretSon_Tarih { get; set; }

        /// <summary>The production order the receipt closes.</summary>
        public string UretSon_SipNo { get; set; }

        public string UretSon_Mamul { get; set; }

        public double? UretSon_Miktar { get; set; }

        public int? UretSon_Depo { get; set; }

        public string Proje_Kodu { get; set; }

        public string Aciklama { get; set; }

        public JTBelgeTipi? BelgeTipi { get; set; }

        /// <summary>The number series a new receipt is numbered in.</summary>
        [DbIgnore]
        public string FisSeri { get; set; }

        public bool? AltRecKullan { get; set; }

        public int? AltRecNo { get; set; }

        public int? BAKIYE_DEPO { get; set; }

        public int? DepoOnceligi { get; set; }

        public string C_Yedek1 { get; set; }

        public string C_Yedek2 { get; set; }

        public byte? B_Yedek1 { get; set; }

        public byte? B_Yedek2 { get; set; }

        public DateTime? D_Yedek1 { get; set; }

        public DateTime? D_Yedek2 { get; set; }

        public double? F_Yedek1 { get; set; }

        public double? F_Yedek2 { get; set; }

        public int? I_Yedek1 { get; set; }

        public int? I_Yedek2 { get; set; }

        public string KayitYapanKul { get; set; }

        public DateTime? KayitTarihi { get; set; }

        public string DuzeltmeYapanKul { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }

        public int? IncKeyNo { get; set; }

        public List<ItemSlipLineSeries> Seri { get; set; }

        public List<FinishedGoodsReceiptWChangesLines> Kalem { get; set; }

        /// <summary>
        /// Indexes the posted lines: by their IncKeyNo (lines without one are new) when the receipt was loaded, else
        /// by their position in Kalem.
        /// </summary>
        public void LoadDic(bool byIncKeyNo)
        {
            kalemler = new Dictionary<int, FinishedGoodsReceiptWChangesLines>();
            eslesenler = new HashSet<FinishedGoodsReceiptWChangesLines>();
            for (int i = 0; Kalem != null && i < Kalem.Count; i++)
            {
                if (!byIncKeyNo)
                {
                    kalemler[i] = Kalem[i];
                }
                else if (Kalem[i].IncKeyNo.HasValue)
                {
                    kalemler[Kalem[i].IncKeyNo.Value] = Kalem[i];
                }
            }
        }

        public bool ItemExists(int key)
        {
            return kalemler != null && kalemler.ContainsKey(key);
        }

        /// <summary>The posted line of the key; it no longer counts as new.</summary>
        public FinishedGoodsReceiptWChangesLines GetItem(int key)
        {
            FinishedGoodsReceiptWChangesLines kalem = kalemler[key];
            eslesenler.Add(kalem);
            return kalem;
        }

        /// <summary>The posted lines that no GetItem took.</summary>
        public IEnumerable<FinishedGoodsReceiptWChangesLines> GetNewItems()
        {
            return (Kalem ?? new List<FinishedGoodsReceiptWChangesLines>()).Where(k => eslesenler == null || !eslesenler.Contains(k)).ToList();
        }

        public void ToJson(SerbestUSK com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref SerbestUSK com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
