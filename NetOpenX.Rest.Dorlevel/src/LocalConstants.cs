namespace NetOpenX.Rest.Dorlevel
{
    /// <summary>Constants the business classes share.</summary>
    public static class LocalConstants
    {
        /// <summary>Separates the parts of a composite id.</summary>
        public const string SPLITTER = ";";

        /// <summary>Kernel read filters.</summary>
        public static class FilterStr
        {
            /// <summary>The cheque/note records of a portfolio document.</summary>
            public static string CekSen(string bordroNo)
            {
                return string.Format("SC_ALB_NO='{0}'", (bordroNo ?? "").Replace("'", "''"));
            }
        }
    }
}
