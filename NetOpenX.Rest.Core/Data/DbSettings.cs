using System.Configuration;
using System.Data.Common;

namespace NetOpenX.Rest.Core.Data
{
    /// <summary>The database a call reads from: an ADO.NET provider and a connection string.</summary>
    public class DbSettings
    {
        public DbSettings(DbProviderFactory factory, string connectionString)
        {
            Factory = factory;
            ConnectionString = connectionString;
        }

        public DbProviderFactory Factory { get; }

        public string ConnectionString { get; }

        /// <summary>
        /// The settings of a named connection string of the program's configuration; its provider is found by
        /// its invariant name.
        /// </summary>
        public static DbSettings FromConfig(string name)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[name];
            if (cs == null)
            {
                throw new ConfigurationErrorsException("Bağlantı ayarı bulunamadı: " + name);
            }
            return new DbSettings(DbProviderFactories.GetFactory(cs.ProviderName), cs.ConnectionString);
        }
    }
}
