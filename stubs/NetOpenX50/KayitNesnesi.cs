// Stand-in for the ERP kernel COM library NetOpenX50: the shared behaviour of its record objects (open a
// selection with a filter, move through it, insert, update and delete the current record).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace NetOpenX50
{
    /// <summary>
    /// How kayitOku reads: the kernel has many names per object; they come down to "open the selection that the
    /// filter gives" and "move to the first / next / previous / last record of it".
    /// </summary>
    public enum TOkumaTipi
    {
        otIlk,
        otSonraki,
        otOnceki,
        otSon,
        otAc,
        oktYorumsuz = otAc,
        tpForUpdate = otAc,
        oFiltreliIlk = otAc,
        oeVeriTabanindan = otAc,
        oket_Anahtar = otAc,
        oltSiraNo = otAc,
        oktDuzenleme = otIlk,
        oSicil = otIlk,
        oeIlkKayit = otIlk,
        oku_Ilk = otIlk,
        tpSonrakiKayit = otSonraki
    }

    /// <summary>
    /// Base of the record objects. A subclass names its table (with the alias the kernel's filters use) and
    /// key columns; its public read/write properties are the record's columns.
    /// </summary>
    public abstract class KayitNesnesi
    {
        private DataTable secim;
        private int konum = -1;
        private object[] anahtar;

        protected KayitNesnesi(Sirket sirket, string tablo, string takmaAd, params string[] anahtarAlanlar)
        {
            Sirket = sirket;
            Tablo = tablo;
            TakmaAd = takmaAd;
            AnahtarAlanlar = anahtarAlanlar;
            TransactSupport = true;
        }

        protected Sirket Sirket { get; }

        protected string Tablo { get; }

        protected string TakmaAd { get; }

        protected string[] AnahtarAlanlar { get; }

        public bool TransactSupport { get; set; }

        /// <summary>Opens a selection (filter given in the kernel's SQL dialect) or moves within it.</summary>
        public bool kayitOku(TOkumaTipi tip = TOkumaTipi.otIlk, string filtre = "")
        {
            switch (tip)
            {
                case TOkumaTipi.otAc:
                    secim = Oku(filtre);
                    konum = -1;
                    return secim.Rows.Count > 0;
                case TOkumaTipi.otIlk:
                    return Konumlan(0);
                case TOkumaTipi.otSonraki:
                    return Konumlan(konum + 1);
                case TOkumaTipi.otOnceki:
                    return Konumlan(konum - 1);
                case TOkumaTipi.otSon:
                    return Konumlan(secim == null ? -1 : secim.Rows.Count - 1);
                default:
                    return false;
            }
        }

        /// <summary>Inserts the values set on the object as a new record.</summary>
        public virtual void kayitYeni()
        {
            Dictionary<string, object> degerler = Degerler();
            using (DbConnection cnn = Sirket.Baglan())
            {
                KayitYazici.Ekle(Sirket, cnn, null, Tablo, degerler);
            }
            anahtar = AnahtarAlanlar.Select(a => degerler[a]).ToArray();
        }

        /// <summary>Writes the object's values over the current record.</summary>
        public virtual void kayitDuzelt()
        {
            KonumGerekli();
            Dictionary<string, object> degerler = Degerler();
            using (DbConnection cnn = Sirket.Baglan())
            using (DbCommand cmd = Sirket.Komut(cnn, ""))
            {
                var atamalar = new List<string>();
                foreach (var d in degerler)
                {
                    atamalar.Add($"{d.Key} = @p{atamalar.Count}");
                    Sirket.Parametre(cmd, "@p" + (atamalar.Count - 1), d.Value);
                }
                cmd.CommandText = $"UPDATE {Tablo} SET {string.Join(", ", atamalar)} WHERE {AnahtarKosulu(cmd)}";
                cmd.ExecuteNonQuery();
            }
            anahtar = AnahtarAlanlar.Select(a => degerler[a]).ToArray();
        }

        /// <summary>Deletes the current record.</summary>
        public virtual void kayitSil()
        {
            KonumGerekli();
            using (DbConnection cnn = Sirket.Baglan())
            using (DbCommand cmd = Sirket.Komut(cnn, ""))
            {
                cmd.CommandText = $"DELETE FROM {Tablo} WHERE {AnahtarKosulu(cmd)}";
                cmd.ExecuteNonQuery();
            }
            anahtar = null;
        }

        /// <summary>Opens the record whose key columns hold the values given and moves to it (the kernel's own reads).</summary>
        internal bool AnahtarlaOku(params object[] degerler)
        {
            secim = Oku(string.Join(" AND ", AnahtarAlanlar.Select((a, i) => $"{a} = @a{i}")), degerler);
            konum = -1;
            return Konumlan(0);
        }

        /// <summary>True while the object stands on a stored record.</summary>
        internal bool Konumda
        {
            get { return anahtar != null; }
        }

        /// <summary>Empties the record's values and leaves the record it stood on.</summary>
        internal void Temizle()
        {
            foreach (PropertyInfo p in Alanlar())
            {
                p.SetValue(this, Donustur(null, p.PropertyType));
            }
            anahtar = null;
        }

        private DbCommand Parametreli(DbCommand cmd, object[] degerler)
        {
            for (int i = 0; degerler != null && i < degerler.Length; i++)
            {
                Sirket.Parametre(cmd, "@a" + i, degerler[i]);
            }
            return cmd;
        }

        private DataTable Oku(string filtre, object[] degerler = null)
        {
            // All the kernel's tables stand in one database here: a "database.." prefix names none.
            filtre = Regex.Replace(filtre ?? "", @"\b[A-Za-z_]\w*\.\.(?=[A-Za-z_\[])", "");
            using (DbConnection cnn = Sirket.Baglan())
            using (DbCommand cmd = Parametreli(Sirket.Komut(cnn, $"SELECT * FROM {Tablo} {TakmaAd}" + (string.IsNullOrWhiteSpace(filtre) ? "" : " WHERE " + filtre)), degerler))
            using (DbDataReader rdr = cmd.ExecuteReader())
            {
                var dt = new DataTable();
                dt.Load(rdr);
                return dt;
            }
        }

        private bool Konumlan(int yeni)
        {
            if (secim == null || yeni < 0 || yeni >= secim.Rows.Count)
            {
                return false;
            }
            konum = yeni;
            DataRow dr = secim.Rows[konum];
            foreach (PropertyInfo p in Alanlar())
            {
                if (dr.Table.Columns.Contains(p.Name))
                {
                    p.SetValue(this, Donustur(dr[p.Name], p.PropertyType));
                }
            }
            anahtar = AnahtarAlanlar.Select(a => dr[a]).ToArray();
            return true;
        }

        private void KonumGerekli()
        {
            if (anahtar == null)
            {
                throw new InvalidOperationException("Kayıt okunmadı.");
            }
        }

        private string AnahtarKosulu(DbCommand cmd)
        {
            var kosul = new List<string>();
            for (int i = 0; i < AnahtarAlanlar.Length; i++)
            {
                kosul.Add($"{AnahtarAlanlar[i]} = @k{i}");
                Sirket.Parametre(cmd, "@k" + i, anahtar[i]);
            }
            return string.Join(" AND ", kosul);
        }

        private Dictionary<string, object> Degerler()
        {
            return Alanlar().ToDictionary(p => p.Name, p => p.GetValue(this), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>The record's columns: public read/write properties declared below this base class.</summary>
        protected IEnumerable<PropertyInfo> Alanlar()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.DeclaringType != typeof(KayitNesnesi) && p.GetIndexParameters().Length == 0);
        }

        internal static object Donustur(object deger, Type hedef)
        {
            Type tip = Nullable.GetUnderlyingType(hedef) ?? hedef;
            if (deger == null || deger is DBNull)
            {
                return hedef.IsValueType && Nullable.GetUnderlyingType(hedef) == null ? Activator.CreateInstance(hedef) : null;
            }
            if (tip.IsEnum)
            {
                return Enum.ToObject(tip, Convert.ToInt32(deger));
            }
            if (tip == typeof(DateTime) && deger is string s)
            {
                return DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(deger, tip, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
