using System.Configuration;

namespace NetOpenX.Rest.Core.Data
{
    /// <summary>The database a call reads from: an ADO.NET provider invariant name and a connection string.</summary>
    public class DbSettings
    {
        public DbSettings(string providerName, string connectionString)
        {
            ProviderName = providerName;
            ConnectionString = connectionString;
        }

        public string ProviderName { get; }

        public string ConnectionString { get; }

        /// <summary>The settings of a named connection string of the program's configuration.</summary>
        public static DbSettings FromConfig(string name)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[name];
            if (cs == null)
            {
                throw new ConfigurationErrorsException("Bağlantı ayarı bulunamadı: " + name);
            }
            return new DbSettings(cs.ProviderName, cs.ConnectionString);
        }
    }
}
