/*
 * Reads back the documents that TBLBASE.CreateParameters stores zipped: one entry holding the XML
 * written as UTF-8 without a byte order mark.
 */
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;

namespace Dorlevel.EFatura.Utils
{
    /// <summary>
    /// Unzips a stored document.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class XmlZip
    {
        /// <summary>
        /// Returns the first entry of the zip archive in bytes as UTF-8 text.
        /// </summary>
        public static string UnzipToString(byte[] bytes)
        {
            using (var input = new MemoryStream(bytes))
            using (var zip = ZipFile.Read(input))
            using (var output = new MemoryStream())
            {
                zip.Entries.First().Extract(output);
                return new UTF8Encoding(false).GetString(output.ToArray());
            }
        }
    }
}
