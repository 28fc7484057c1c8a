using System;
using System.Collections.Generic;
using NetOpenX.Rest.Core.Attributes;
using NetOpenX.Rest.Utils;
using NetOpenX50;

namespace NetOpenX.Rest.Model.NetOpenX
{
    /// <summary>
    /// A cash record (table TBLKASA, kernel object Kasa). Tip is the operation: C, F collections, M, T payments,
    /// B transfer, E, S own cheque/note payment; IO is the direction the kernel sets (G in, C out).
    /// </summary>
    [DbTable("TBLKASA", "SIRA")]
    public class SafeDeposits : JModel
    {
        public int? SIRA { get; set; }

        public string KSMAS_KOD { get; set; }

        public DateTime? TARIH { get; set; }

        public string FISNO { get; set; }

        public string IO { get; set; }

        public string Tip { get; set; }

        public string KOD { get; set; }

        public string ACIKLAMA { get; set; }

        public double? TUTAR { get; set; }

        public string KAYITYAPANKUL { get; set; }

        public DateTime? KAYITTARIHI { get; set; }

        public List<JKasaKdv> KdvKalems { get; set; }

        public void ToJson(Kasa com)
        {
            ModelCommon.FromCom(this, com);
        }

        public void ToCom(ref Kasa com)
        {
            ModelCommon.ToCom(this, com, false);
        }
    }
}
