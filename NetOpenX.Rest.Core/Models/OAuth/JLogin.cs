namespace NetOpenX.Rest.Core.Models.OAuth
{
    /// <summary>Database kinds of a company.</summary>
    public enum JNVTTipi
    {
        MSSQL,
        RESERVED,
        ORACLE,
        AS400
    }

    /// <summary>
    /// The session a call runs in: the kernel, the open company, a record set for plain SQL and the company's
    /// database kind.
    /// </summary>
    public class JLogin
    {
        public string SirketAdi { get; set; }

        public string KullaniciAdi { get; set; }

        public int SubeKodu { get; set; }

        public JNVTTipi DbType { get; set; }

        public NetOpenX50.Kernel NKernel { get; set; }

        public NetOpenX50.Sirket NSirket { get; set; }

        public NetOpenX50.NetRS NNetRS { get; set; }
    }
}
