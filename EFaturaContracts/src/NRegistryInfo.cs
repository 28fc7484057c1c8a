using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EFaturaContracts
{
    /// <summary>
    /// Filled by GetTemelsetInfo. DatabasePassword and ConnectionString hold the password in plain
    /// text.
    /// </summary>
    [ComVisible(false)]
    public class NRegistryInfo
    {
        /// <summary>
        /// A public field rather than a property, holding every label found under EFatura.
        /// </summary>
        public List<NEFaturaRegistryInfo> EFaturaRegistryInfos;
        
        public string Version { get; set; }

        public string RootDirectory { get; set; }
        public string ProgramDirectory { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseUser { get; set; }
        public string DatabasePassword { get; set; }
        public string DatabaseServer { get; set; }
        public string DatabaseType { get; set; }
        public string ConnectionString { get; set; }
        public string SsoServiceAddr { get; set; }
    }
}
