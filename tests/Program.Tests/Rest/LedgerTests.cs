/*
 * Drives general-ledger vouchers (GLSlips) and statements (StatementsHeader) through a
 * RestSession, sending verb, path, optional body and optional query to Call and reading back the
 * JSON envelope's IsSuccessful, ErrorCode, ErrorDesc, Data and TotalCount. Each test opens its own
 * session and chains create, list, read, replace and delete calls, so later assertions rely on the
 * records earlier calls in the same session left behind. Records are addressed by a composite key
 * whose parts are joined with a semicolon, such as "3;F1" for AyKodu and Fisno, or "A;1" for
 * Seri_No and Dekont_No.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    /// <summary>General-ledger vouchers (GLSlips) and statements (StatementsHeader) through the host's dispatch.</summary>
    public class LedgerTests
    {
        /// <summary>
        /// A balanced two-line voucher for month 3: each line's BORC and ALACAK is 150.5. Only the
        /// first line carries an Additional block, which the tests later read back through both the
        /// expanded list and the single read.
        /// </summary>
        private const string Voucher = "{\"AyKodu\":3,\"Fisno\":\"F1\",\"Tarih\":\"2024-03-05T00:00:00\",\"Details\":["
            + "{\"HESAP_KODU\":\"100\",\"ACIKLAMA\":\"Kasa\",\"BORC\":150.5,\"Additional\":{\"BELGE_NO\":\"B-1\",\"EK_ACIKLAMA\":\"Tahsilat\"}},"
            + "{\"HESAP_KODU\":\"600\",\"ACIKLAMA\":\"Satış\",\"ALACAK\":150.5}]}";

        /// <summary>
        /// A balanced statement with no Dekont_No: one dtCari line with BORC 80 and one dtMuhasebe
        /// line with ALACAK 80. The refusal test edits this text with string replacement, so the
        /// exact substrings it replaces must stay as written here.
        /// </summary>
        private const string Statement = "{\"Seri_No\":\"A\",\"Tarih\":\"2024-04-01T00:00:00\",\"Kalemler\":["
            + "{\"DekontTip\":\"dtCari\",\"KOD\":\"C1\",\"BORC\":80},{\"DekontTip\":\"dtMuhasebe\",\"KOD\":\"600\",\"ALACAK\":80}]}";

        [Fact]
        public void GLSlip_IsSavedListedExpandedReadAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject saved = s.Call("POST", "GLSlips", Voucher);
                Assert.True((bool)saved["IsSuccessful"], (string)saved["ErrorDesc"]);
                // Lines are posted without SIRA, and the saved voucher numbers them 1 and 2 in the
                // order they were sent.
                Assert.Equal(new[] { 1, 2 }, saved["Data"]["Details"].Select(d => (int)d["SIRA"]));

                JObject list = s.Call("GET", "GLSlips");
                Assert.Equal(1, (int)list["TotalCount"]);
                // A plain list returns the header with an empty Details array; the lines only
                // appear when expand=full is asked for.
                Assert.Empty(list["Data"][0]["Details"]);

                JObject full = s.Call("GET", "GLSlips", query: "expand=full");
                JToken lines = full["Data"].Single()["Details"];
                Assert.Equal("600", (string)lines[1]["HESAP_KODU"]);
                Assert.Equal("B-1", (string)lines[0]["Additional"]["BELGE_NO"]);

                // The key "3;F1" joins AyKodu and Fisno, so a voucher is found by month together
                // with its number.
                JObject read = s.Call("GET", "GLSlips/3;F1");
                Assert.Equal(new System.DateTime(2024, 3, 5), (System.DateTime)read["Data"]["Tarih"]);
                Assert.Equal(150.5, (double)read["Data"]["Details"][0]["BORC"]);
                Assert.Equal("Tahsilat", (string)read["Data"]["Details"][0]["Additional"]["EK_ACIKLAMA"]);

                Assert.True((bool)s.Call("DELETE", "GLSlips/3;F1")["IsSuccessful"]);
                Assert.Equal(0, (int)s.Call("GET", "GLSlips")["TotalCount"]);
                // Reading the deleted voucher gives E102, while the statement class answers the
                // same situation with GeneralSql.
                Assert.Equal("E102", (string)s.Call("GET", "GLSlips/3;F1")["ErrorCode"]);
            }
        }

        [Fact]
        public void Statement_IsNumberedReadReplacedAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject first = s.Call("POST", "StatementsHeader", Statement);
                Assert.True((bool)first["IsSuccessful"], (string)first["ErrorDesc"]);
                Assert.Equal(1, (int)first["Data"]["Dekont_No"]);
                // Posting the same statement again is not refused; it is given the next number in
                // series A, so Dekont_No 1 and 2 coexist.
                Assert.Equal(2, (int)s.Call("POST", "StatementsHeader", Statement)["Data"]["Dekont_No"]);

                JObject read = s.Call("GET", "StatementsHeader/A;1");
                Assert.Equal(new[] { "dtCari", "dtMuhasebe" }, read["Data"]["Kalemler"].Select(k => (string)k["DekontTip"]));

                // The PUT body has no Tarih, and its three lines still balance: BORC 5 against
                // ALACAK 3 plus 2.
                JObject replaced = s.Call("PUT", "StatementsHeader/A;1", "{\"Kalemler\":[{\"DekontTip\":\"dtKasa\",\"KOD\":\"K1\",\"BORC\":5},"
                    + "{\"DekontTip\":\"dtBanka\",\"KOD\":\"BN\",\"ALACAK\":3},{\"DekontTip\":\"dtCari\",\"KOD\":\"C1\",\"ALACAK\":2}]}");
                Assert.True((bool)replaced["IsSuccessful"], (string)replaced["ErrorDesc"]);
                JToken lines = s.Call("GET", "StatementsHeader/A;1")["Data"]["Kalemler"];
                Assert.Equal(new[] { "K1", "BN", "C1" }, lines.Select(k => (string)k["KOD"]));
                // The header date survives the replacement: only Kalemler was sent, and the first
                // listed statement still reads 2024-04-01.
                Assert.Equal(new System.DateTime(2024, 4, 1), (System.DateTime)s.Call("GET", "StatementsHeader")["Data"][0]["Tarih"]);

                Assert.True((bool)s.Call("DELETE", "StatementsHeader/A;1")["IsSuccessful"]);
                JObject list = s.Call("GET", "StatementsHeader");
                // Only statement 2 remains, with both of its original lines untouched by the PUT
                // on statement 1.
                Assert.Equal(2, (int)list["Data"].Single()["Dekont_No"]);
                Assert.Equal(2, list["Data"][0]["Kalemler"].Count());
                Assert.Equal("GeneralSql", (string)s.Call("GET", "StatementsHeader/A;1")["ErrorCode"]);
            }
        }

        [Fact]
        public void Statement_ALineWithoutItsKindOrAnUnbalancedOne_IsRefused()
        {
            using (var s = new RestSession())
            {
                // With DekontTip removed from the first line the call fails with GeneralSql; with
                // ALACAK cut to 8 against BORC 80 the ErrorDesc carries the expected phrase.
                Assert.Equal("GeneralSql", (string)s.Call("POST", "StatementsHeader", Statement.Replace("\"DekontTip\":\"dtCari\",", ""))["ErrorCode"]);
                Assert.Contains("eşit değil", (string)s.Call("POST", "StatementsHeader", Statement.Replace("\"ALACAK\":80", "\"ALACAK\":8"))["ErrorDesc"]);
                // A count of 0 shows that neither refused statement left a record behind.
                Assert.Equal(0, (int)s.Call("GET", "StatementsHeader")["TotalCount"]);
            }
        }

        [Fact]
        public void LedgerVerbs_TheClassesRefuse_GiveTheirErrorCodes()
        {
            using (var s = new RestSession())
            {
                // A PUT on a voucher is refused with an ErrorDesc pointing to the delete-then-post
                // sequence, and each class answers PATCH with its own code.
                Assert.Contains("Delete then Post", (string)s.Call("PUT", "GLSlips/3;F1", Voucher)["ErrorDesc"]);
                Assert.Equal("E103", (string)s.Call("PATCH", "GLSlips/3;F1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "StatementsHeader/A;1", "{}")["ErrorCode"]);
            }
        }
    }
}
