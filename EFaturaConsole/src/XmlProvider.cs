/*
 * Both render methods run their work inside Render. Any failure is caught and printed as an Error
 * BaseResult, so nothing is thrown to the caller; this includes a missing file, a bad stylesheet
 * or a missing embedded template. The old path takes the stylesheet out of the invoice itself
 * through GetEmbeddedXslt. The new path loads it from a file path.
 */
using EFaturaContracts;
using EFaturaContracts.Result;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace EFaturaConsole
{
    /// <summary>
    /// Turns a UBL e-invoice file into an HTML file: the old version with the stylesheet the
    /// invoice carries in its attachment, the new version with a stylesheet file. Prints the
    /// serialized BaseResult like the device commands.
    /// </summary>
    public static class XmlProvider
    {
        /// <summary>
        /// These UBL namespace URIs are bound to the cac and cbc prefixes, so the XPath matches the
        /// elements whatever prefixes the invoice file itself uses.
        /// </summary>
        private const string CacNamespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        private const string CbcNamespace = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";

        public static void RenderMeOld(string xmlPath, string htmlPath)
        {
            Render(() =>
            {
                var invoice = new XPathDocument(xmlPath);
                var transform = new XslTransform();
                using (var xslt = new MemoryStream(GetEmbeddedXslt(invoice)))
                {
                    // XmlSpace.Preserve keeps whitespace-only text nodes of the stylesheet, so
                    // literal spacing it writes reaches the HTML.
                    transform.Load(new XPathDocument(XmlReader.Create(xslt), XmlSpace.Preserve));
                }
                using (var output = File.Create(htmlPath))
                {
                    transform.Transform(invoice, null, output);
                }
            });
        }

        public static void RenderXslt(string xmlPath, string xsltPath, string htmlPath)
        {
            Render(() =>
            {
                var transform = new XslCompiledTransform();
                transform.Load(xsltPath);
                // The writer takes the stylesheet's OutputSettings, so its xsl:output method and
                // encoding apply to the HTML file.
                using (var output = XmlWriter.Create(htmlPath, transform.OutputSettings))
                {
                    transform.Transform(xmlPath, output);
                }
            });
        }

        /// <summary>
        /// The base64 stylesheet in the invoice's AdditionalDocumentReference attachment whose file
        /// name ends in .xslt or .xsl.
        /// </summary>
        private static byte[] GetEmbeddedXslt(XPathDocument invoice)
        {
            var navigator = invoice.CreateNavigator();
            var namespaces = new XmlNamespaceManager(navigator.NameTable);
            namespaces.AddNamespace("cac", CacNamespace);
            namespaces.AddNamespace("cbc", CbcNamespace);

            // The path starts at the root element whatever its name. Only the first attachment
            // whose filename ends in .xslt or .xsl, ignoring case, is used; for example, view.XSL
            // matches.
            var attachment = navigator.Select("/*/cac:AdditionalDocumentReference/cac:Attachment/cbc:EmbeddedDocumentBinaryObject", namespaces)
                .Cast<XPathNavigator>()
                .FirstOrDefault(t => t.GetAttribute("filename", string.Empty).EndsWith(".xslt", StringComparison.OrdinalIgnoreCase) ||
                                     t.GetAttribute("filename", string.Empty).EndsWith(".xsl", StringComparison.OrdinalIgnoreCase));
            // This exception reaches Render, and its message becomes the printed ResultMessage.
            if (attachment == null)
                throw new Exception("Faturada görüntüleme şablonu (XSLT) bulunamadı");

            // A malformed base64 value throws FormatException, which is reported through Render
            // the same way.
            return Convert.FromBase64String(attachment.Value);
        }

        private static void Render(Action render)
        {
            // The result starts as Success, so only a thrown exception changes it.
            var result = new BaseResult { ResultCode = ResultCodes.Success };
            try
            {
                render();
            }
            catch (Exception ex)
            {
                result.ResultCode = ResultCodes.Error;
                result.ResultMessage = ex.Message;
            }
            // This runs on every path and prints the binary-serialized result as base64, which
            // ByteArrayToObject can turn back into the object.
            Console.WriteLine(Convert.ToBase64String(Helpers.ObjectToByteArray(result)));
        }
    }
}
