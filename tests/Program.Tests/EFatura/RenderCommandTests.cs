/*
 * Runs the console's render and renderxslt commands on the sample invoice and checks the HTML they
 * write. Render uses the stylesheet embedded in the invoice, while renderxslt takes one as an
 * argument.
 */
using System;
using System.IO;
using EFaturaContracts.Result;
using Xunit;

namespace Program.Tests.EFatura
{
    public class RenderCommandTests
    {
        /// <summary>
        /// The samples folder is found by climbing five levels up from the test binaries.
        /// </summary>
        private static readonly string Samples = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../EFaturaConsole/samples"));

        [Fact]
        public void Render_UsesTheStylesheetEmbeddedInTheInvoice()
        {
            var html = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");

            var result = ConsoleRunner.RunAndDecode<BaseResult>(null, "render", Path.Combine(Samples, "fatura.xml"), html);

            Assert.Equal(ResultCodes.Success, result.ResultCode);
            Assert.Contains("<h1>e-Fatura ABC2026000000001</h1>", File.ReadAllText(html));
            Assert.Contains("120.00 TRY", File.ReadAllText(html));
            File.Delete(html);
        }

        [Fact]
        public void Render_InvoiceWithoutStylesheetGivesError()
        {
            var html = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");

            // The stylesheet file is given as the invoice, so no embedded stylesheet exists. The
            // error result must come without an HTML file being written.
            var result = ConsoleRunner.RunAndDecode<BaseResult>(null, "render", Path.Combine(Samples, "fatura.xslt"), html);

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.False(File.Exists(html));
        }

        [Fact]
        public void RenderXslt_UsesTheGivenStylesheet()
        {
            var html = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".html");

            // The check looks for a table cell in the output, which shows the given stylesheet was
            // used.
            var result = ConsoleRunner.RunAndDecode<BaseResult>(null, "renderxslt", Path.Combine(Samples, "fatura.xml"), Path.Combine(Samples, "fatura.xslt"), html);

            Assert.Equal(ResultCodes.Success, result.ResultCode);
            Assert.Contains("<td>Kalem</td>", File.ReadAllText(html));
            File.Delete(html);
        }
    }
}
