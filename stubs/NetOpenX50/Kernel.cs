// Stand-in for the ERP kernel COM library NetOpenX50: the Kernel object that opens companies and creates the
// kernel's business objects. Plain in-process classes (no COM on Mono); records live in the stand-in database.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace NetOpenX50
{
    /// <summary>Database kinds a company can live on.</summary>
    public enum TVTTipi
    {
        vtMSSQL,
        vtReserved,
        vtOracle,
        vtAS400
    }

    /// <summary>
    /// The kernel: opens a company and creates the business objects bound to it. Each factory method of the
    /// real library is a one-liner here; later groups add theirs in partial files.
    /// </summary>
    public partial class Kernel
    {
        /// <summary>
        /// Opens a company. The stand-in finds the company's database as the connection string named like the
        /// company in the hosting program's settings (provider and connection string).
        /// </summary>
        public Sirket yeniSirket(TVTTipi vtTipi, string sirketAdi, string kullaniciAdi, string sifre, string dbKullanici, string dbSifre, int subeKodu)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[sirketAdi];
            if (cs == null)
            {
                throw new InvalidOperationException("Şirket bulunamadı: " + sirketAdi);
            }
            return new Sirket(vtTipi, sirketAdi, kullaniciAdi, subeKodu, DbProviderFactories.GetFactory(cs.ProviderName), cs.ConnectionString);
        }

        /// <summary>Opens a company on a given provider and connection string.</summary>
        public Sirket yeniSirket(TVTTipi vtTipi, string sirketAdi, string kullaniciAdi, int subeKodu, DbProviderFactory factory, string connectionString)
        {
            return new Sirket(vtTipi, sirketAdi, kullaniciAdi, subeKodu, factory, connectionString);
        }

        public NetRS yeniNetRS(Sirket sirket)
        {
            return new NetRS(sirket);
        }

        public Proje yeniProje(Sirket sirket)
        {
            return new Proje(sirket);
        }
    }

    /// <summary>An open company: its database, user and branch.</summary>
    public class Sirket
    {
        private static readonly Dictionary<Type, DbType> DbTipleri = new Dictionary<Type, DbType>
        {
            { typeof(DateTime), DbType.DateTime }, { typeof(int), DbType.Int32 }, { typeof(long), DbType.Int64 },
            { typeof(short), DbType.Int16 }, { typeof(byte), DbType.Byte }, { typeof(bool), DbType.Boolean },
            { typeof(double), DbType.Double }, { typeof(float), DbType.Single }, { typeof(decimal), DbType.Decimal },
            { typeof(byte[]), DbType.Binary }
        };

        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        internal Sirket(TVTTipi vtTipi, string sirketAdi, string kullaniciAdi, int subeKodu, DbProviderFactory factory, string connectionString)
        {
            VTTipi = vtTipi;
            SirketAdi = sirketAdi;
            KullaniciAdi = kullaniciAdi;
            SubeKodu = subeKodu;
            this.factory = factory;
            this.connectionString = connectionString;
        }

        public TVTTipi VTTipi { get; }

        public string SirketAdi { get; }

        public string KullaniciAdi { get; }

        public int SubeKodu { get; }

        /// <summary>Opens a new connection to the company's database.</summary>
        internal DbConnection Baglan()
        {
            DbConnection cnn = factory.CreateConnection();
            cnn.ConnectionString = connectionString;
            cnn.Open();
            return cnn;
        }

        internal DbCommand Komut(DbConnection cnn, string sql)
        {
            DbCommand cmd = cnn.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        internal void Parametre(DbCommand cmd, string ad, object deger)
        {
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = ad;
            if (deger is Enum)
            {
                deger = Convert.ToInt32(deger);
            }
            // A date without time is kept as 'yyyy-MM-dd', so the kernel's filters match it as SQL Server does.
            if (deger is DateTime gun && gun.TimeOfDay == TimeSpan.Zero)
            {
                deger = gun.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            p.Value = deger ?? DBNull.Value;
            if (deger != null && DbTipleri.TryGetValue(deger.GetType(), out DbType tip))
            {
                p.DbType = tip;
            }
            cmd.Parameters.Add(p);
        }
    }
}
