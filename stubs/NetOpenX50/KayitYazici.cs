// Stand-in for the ERP kernel COM library NetOpenX50: the small writer and reader that the record objects and
// documents save and read with, on one connection and inside the document's transaction.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace NetOpenX50
{
    /// <summary>Writes and reads rows on one connection, inside a document's transaction when it has one.</summary>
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

        /// <summary>Runs a query whose parameters are @p0, @p1, ... in order and returns its rows.</summary>
        public static DataTable Sorgu(Sirket sirket, DbConnection cnn, DbTransaction trn, string sql, params object[] degerler)
        {
            using (DbCommand cmd = sirket.Komut(cnn, sql))
            {
                cmd.Transaction = trn;
                for (int i = 0; i < degerler.Length; i++)
                {
                    sirket.Parametre(cmd, "@p" + i, degerler[i]);
                }
                using (DbDataReader rdr = cmd.ExecuteReader())
                {
                    var dt = new DataTable();
                    dt.Load(rdr);
                    return dt;
                }
            }
        }

        /// <summary>
        /// The next number after a prefix: one more than the highest of the numbers that the query gives (the prefix
        /// and then hane digits), padded to hane digits.
        /// </summary>
        public static string SonrakiNumara(Sirket sirket, DbConnection cnn, string onek, int hane, string sql, params object[] degerler)
        {
            long son = 0;
            foreach (DataRow r in Sorgu(sirket, cnn, null, sql, degerler).Rows)
            {
                string kalan = Convert.ToString(r[0], CultureInfo.InvariantCulture).Substring(onek.Length);
                if (kalan.Length == hane && long.TryParse(kalan, NumberStyles.None, CultureInfo.InvariantCulture, out long n))
                {
                    son = Math.Max(son, n);
                }
            }
            return onek + (son + 1).ToString(CultureInfo.InvariantCulture).PadLeft(hane, '0');
        }

        /// <summary>The values of an object's plain read/write properties, under column names.</summary>
        public static Dictionary<string, object> Degerler(object nesne, IDictionary<string, string> sutunlar)
        {
            return sutunlar.ToDictionary(s => s.Value, s => nesne.GetType().GetProperty(s.Key).GetValue(nesne));
        }
    }
}
