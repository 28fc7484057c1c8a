/*
 * Fixed Turkish messages for the console's user. Two of them carry a {0} placeholder that
 * string.Format fills in.
 */
namespace EFaturaConsole.Properties
{
    /// <summary>
    /// The console's user messages.
    /// </summary>
    internal static class Resources
    {
        internal static string UndefinedVknError
        {
            get { return "{0} vergi numarası için modül tanımı bulunamadı."; }
        }

        internal static string UsingOlderSsoVersion
        {
            get { return "SSO servisinin eski bir sürümü kullanılıyor; modül detayı sorgulanamıyor."; }
        }

        /// <summary>
        /// {0} takes the text of the connection problem.
        /// </summary>
        internal static string ProblemOnConnectingSso
        {
            get { return "SSO servisine bağlanırken sorun oluştu: {0}"; }
        }
    }
}
