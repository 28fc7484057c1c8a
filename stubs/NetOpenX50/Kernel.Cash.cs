// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel factory methods of the cash group (cash records,
// quick collections, cheque/note portfolio documents), and the small writer their documents save with.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace NetOpenX50
{
    public partial class Kernel
    {
        public Kasa yeniKasa(Sirket sirket)
        {
            return new Kasa(sirket);
        }

        public HizliTahsilatAna YeniHizliTahsilatAna(Sirket sirket)
        {
            return new HizliTahsilatAna(sirket);
        }

        /// <summary>
        /// A cheque/note portfolio document of a type. The type crosses the COM boundary as its ordinal: cheques,
        /// notes, own cheques, own notes.
        /// </summary>
        public CekSenetAna yeniCekSenAna(Sirket sirket, Enum tip)
        {
            return new CekSenetAna(sirket, Convert.ToInt32(tip));
        }
    }

    /// <summary>Writes rows of a document on one connection, inside the document's transaction.</summary>
    internal static class KayitYazici
    {
        public static void Ekle(Sirket sirket, DbConnection cnn, DbTransaction trn, string tablo, IDictionary<string, object> degerler)
        {
            using (DbCommand cmd = sirket.Komut(cnn, ""))
            {
                cmd.Transaction = trn;
                var adlar = new List<string>();
                foreach (var d in degerler)
                {
                    adlar.Add("@p" + adlar.Count);
                    sirket.Parametre(cmd, adlar[adlar.Count - 1], d.Value);
                }
                cmd.CommandText = $"INSERT INTO {tablo} ({string.Join(", ", degerler.Keys)}) VALUES ({string.Join(", ", adlar)})";
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a statement whose parameters are @p0, @p1, ... in order; returns the first value it gives.</summary>
        public static object Calistir(Sirket sirket, DbConnection cnn, DbTransaction trn, string sql, params object[] degerler)
        {
            using (DbCommand cmd = sirket.Komut(cnn, sql))
            {
                cmd.Transaction = trn;
                for (int i = 0; i < degerler.Length; i++)
                {
                    sirket.Parametre(cmd, "@p" + i, degerler[i]);
                }
                object sonuc = cmd.ExecuteScalar();
                return sonuc is DBNull ? null : sonuc;
            }
        }

        /// <summary>The values of an object's plain read/write properties, under column names.</summary>
        public static Dictionary<string, object> Degerler(object nesne, IDictionary<string, string> sutunlar)
        {
            return sutunlar.ToDictionary(s => s.Value, s => nesne.GetType().GetProperty(s.Key).GetValue(nesne));
        }
    }
}
