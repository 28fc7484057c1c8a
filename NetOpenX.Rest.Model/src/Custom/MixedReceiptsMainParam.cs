using System;
using System.Globalization;

namespace NetOpenX.Rest.Model.Custom
{
    /// <summary>The key of a quick collection: cash box, document number, account and date.</summary>
    public class MixedReceiptsMainParam
    {
        public string KasaKod { get; set; }

        public string BelgeNo { get; set; }

        public string CariKod { get; set; }

        public DateTime IslemTarihi { get; set; }

        /// <summary>Takes the key from an id "KasaKod;BelgeNo;CariKod;IslemTarihi" (the date as the current culture writes it).</summary>
        public void SetParam(string[] p)
        {
            KasaKod = p[0];
            BelgeNo = p[1];
            CariKod = p[2];
            IslemTarihi = DateTime.Parse(p[3], CultureInfo.CurrentCulture);
        }
    }
}
