/*
 * String helpers shared by the entities and repositories. The database keeps Turkish text in a
 * Latin-1 (code page 1252) column as code-page-1254 bytes, so six Turkish letters read back as
 * other Latin-1 letters. ConvertToTurkish and ConvertFromTurkish swap exactly those six pairs, the
 * same mapping that SqlStrings.CreateEFENGFunction writes in T-SQL; Ü, Ö, Ç, ü, ö, ç, I and i are the
 * same in both code pages and stay as they are.
 */
using System;
using System.Data.Common;
using System.Text;

namespace Dorlevel.EFatura.DataObjects
{
    /// <summary>
    /// Turkish character mapping, clipping of strings and the one-argument CreateParameters.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class Extensions
    {
        // Pairs of (as stored in the Latin-1 database, Turkish letter): Ð/Ğ, Ý/İ, Þ/Ş, ð/ğ, ý/ı, þ/ş.
        private static readonly char[] StoredLetters = { '\u00D0', '\u00DD', '\u00DE', '\u00F0', '\u00FD', '\u00FE' };
        private static readonly char[] TurkishLetters = { '\u011E', '\u0130', '\u015E', '\u011F', '\u0131', '\u015F' };

        /// <summary>
        /// Turns text read from the database into Turkish text (Ð→Ğ, Ý→İ, Þ→Ş, ð→ğ, ý→ı, þ→ş).
        /// </summary>
        public static string ConvertToTurkish(this string text)
        {
            return Replace(text, StoredLetters, TurkishLetters);
        }

        /// <summary>
        /// Turns Turkish text into the form the database stores (Ğ→Ð, İ→Ý, Ş→Þ, ğ→ð, ı→ý, ş→þ).
        /// </summary>
        public static string ConvertFromTurkish(this string text)
        {
            return Replace(text, TurkishLetters, StoredLetters);
        }

        /// <summary>
        /// Substring that clips instead of throwing: null stays null, and a start or length past
        /// the end gives what is there.
        /// </summary>
        public static string SafeSubstring(this string text, int start, int length)
        {
            if (text == null)
                return null;
            if (start >= text.Length)
                return string.Empty;
            return text.Substring(start, Math.Min(length, text.Length - start));
        }

        /// <summary>
        /// Binds the entity's columns to the command without an identity column.
        /// </summary>
        public static DbParameter CreateParameters(this TBLBASE entity, DbCommand cmd)
        {
            return entity.CreateParameters(cmd, null);
        }

        private static string Replace(string text, char[] from, char[] to)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            StringBuilder sb = new StringBuilder(text);
            for (int i = 0; i < from.Length; i++)
                sb.Replace(from[i], to[i]);
            return sb.ToString();
        }
    }
}
