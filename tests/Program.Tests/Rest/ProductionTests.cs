/*
 * Exercises the FinishedGoodsReceiptWChanges and ProducerReceipt endpoints, whose named actions
 * are reached as POST to <endpoint>/<action>. A receipt header is fetched from a production order,
 * edited locally as a JObject, posted to Save, and changed later by posting the receipt number
 * with lines addressed by IncKeyNo. The tests pin down how Save merges lines: empty posted entries
 * are matched by position to the order's lines, lines with no match are appended, and lines left
 * out of a change are dropped. They also check receipt numbering, the stopaj figures and the error
 * codes the classes return.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Program.Tests.Rest.RestSession;

namespace Program.Tests.Rest
{
    /// <summary>
    /// Each test opens its own RestSession, so receipts are numbered from 000000000000001 within
    /// every test.
    /// </summary>
    public class ProductionTests
    {
        /// <summary>
        /// Base path of the receipt endpoint; actions and keys are appended after a slash.
        /// </summary>
        private const string Receipt = "FinishedGoodsReceiptWChanges";

        [Fact]
        public void FinishedGoodsReceipt_IsProducedFromAnOrder_ThenALineAndItsSerialAreChanged()
        {
            using (var s = new RestSession())
            {
                // The order number is sent as a bare JSON string. For the expected order, the
                // header comes back with MAMUL1, a quantity of 10 and an empty Aciklama.
                var header = (JObject)Ok(s.Call("POST", Receipt + "/GetFromProductionOrder", "\"IE0000000000001\""))["Data"];
                Assert.Equal("MAMUL1", (string)header["UretSon_Mamul"]);
                Assert.Equal(10, (double)header["UretSon_Miktar"]);
                Assert.Equal("", (string)header["Aciklama"]);

                header["Seri"] = JArray.Parse("[{\"Seri1\":\"M-1\",\"Miktar\":10}]");
                // The two Kalem entries carry no StokKodu. The saved lines get HAM1 with 40 in
                // depot 2 and HAM2 with 5 in depot 1, and only the first line takes the posted
                // serial H-1.
                header["Kalem"] = JArray.Parse("[{\"KalemSeri\":[{\"Seri1\":\"H-1\",\"Miktar\":40}]}, {}]");
                JToken made = Ok(s.Call("POST", Receipt + "/Save", header.ToString()))["Data"];
                Assert.Equal("000000000000001", (string)made["UretSon_FisNo"]);
                Assert.Equal("M-1", (string)made["Seri"].Single()["Seri1"]);
                Assert.Equal(new[] { "HAM1:40:2:H-1", "HAM2:5:1:" }, made["Kalem"].Select(k =>
                    $"{k["StokKodu"]}:{k["Miktar"]}:{k["DepoKodu"]}:{k["KalemSeri"]?[0]["Seri1"]}"));

                // The change names the receipt and addresses lines by IncKeyNo. The first line
                // gets Miktar 42 and serial H-2, and the second is sent with its key alone.
                var change = new JObject
                {
                    ["UretSon_FisNo"] = made["UretSon_FisNo"],
                    ["Kalem"] = new JArray(
                        new JObject { ["IncKeyNo"] = made["Kalem"][0]["IncKeyNo"], ["Miktar"] = 42, ["KalemSeri"] = JArray.Parse("[{\"Seri1\":\"H-2\",\"Miktar\":42}]") },
                        new JObject { ["IncKeyNo"] = made["Kalem"][1]["IncKeyNo"] })
                };
                Ok(s.Call("POST", Receipt + "/Save", change.ToString()));
                JToken read = Ok(s.Call("GET", Receipt + "/000000000000001"))["Data"];
                Assert.Equal(new[] { "HAM1:42:H-2", "HAM2:5:" }, read["Kalem"].Select(k => $"{k["StokKodu"]}:{k["Miktar"]}:{k["KalemSeri"]?[0]["Seri1"]}"));
                // The edited line keeps its IncKeyNo, and DuzeltmeYapanKul records ADMIN as the
                // user who made the change.
                Assert.Equal((int)made["Kalem"][0]["IncKeyNo"], (int)read["Kalem"][0]["IncKeyNo"]);
                Assert.Equal("ADMIN", (string)read["DuzeltmeYapanKul"]);
            }
        }

        [Fact]
        public void FinishedGoodsReceipt_Save_DropsUnpostedLinesAndAppendsUnmatchedOnes()
        {
            using (var s = new RestSession())
            {
                var header = (JObject)s.Call("POST", Receipt + "/GetFromProductionOrder", "\"IE0000000000001\"")["Data"];
                // Two empty entries take the order's HAM1 and HAM2, and the third entry, which has
                // a StokKodu of its own, is appended as EK1.
                header["Kalem"] = JArray.Parse("[{}, {}, {\"StokKodu\":\"EK1\",\"Miktar\":3}]");
                JToken made = Ok(s.Call("POST", Receipt + "/Save", header.ToString()))["Data"];
                Assert.Equal(new[] { "HAM1", "HAM2", "EK1" }, made["Kalem"].Select(k => (string)k["StokKodu"]));

                // The change lists only EK1 by key plus a new EK2 with no key. The saved receipt
                // keeps only those two, so HAM1 and HAM2 are dropped because they were not posted.
                var change = new JObject
                {
                    ["UretSon_FisNo"] = made["UretSon_FisNo"],
                    ["Kalem"] = new JArray(
                        new JObject { ["IncKeyNo"] = made["Kalem"][2]["IncKeyNo"] },
                        JObject.Parse("{\"StokKodu\":\"EK2\",\"Miktar\":1,\"KalemSeri\":[{\"Seri1\":\"E-2\"}]}"))
                };
                JToken saved = Ok(s.Call("POST", Receipt + "/Save", change.ToString()))["Data"];
                Assert.Equal(new[] { "EK1:", "EK2:E-2" }, saved["Kalem"].Select(k => $"{k["StokKodu"]}:{k["KalemSeri"]?[0]["Seri1"]}"));
            }
        }

        [Fact]
        public void FinishedGoodsReceipts_AreListedExpandedReadAndDeleted()
        {
            using (var s = new RestSession())
            {
                var header = (JObject)s.Call("POST", Receipt + "/GetFromProductionOrder", "\"IE0000000000001\"")["Data"];
                header["Kalem"] = JArray.Parse("[{}, {}]");
                Ok(s.Call("POST", Receipt + "/Save", header.ToString()));
                header["UretSon_Miktar"] = 2;
                // The same local header is saved a second time with UretSon_Miktar 2, which
                // creates a separate receipt 000000000000002 instead of changing the first.
                Ok(s.Call("POST", Receipt + "/Save", header.ToString()));

                JObject list = Ok(s.Call("GET", Receipt));
                Assert.Equal(2, (int)list["TotalCount"]);
                // A plain list omits Kalem, and expand=full includes it.
                Assert.Null(list["Data"][0]["Kalem"]);
                JObject full = Ok(s.Call("GET", Receipt, query: "expand=full&sort=UretSon_FisNo desc"));
                // Sorted by number descending, the second line's quantities are 1 for the receipt
                // of 2 units and 5 for the receipt of 10, so HAM2 is scaled at 0.5 per unit.
                Assert.Equal(new[] { 1.0, 5.0 }, full["Data"].Select(r => (double)r["Kalem"][1]["Miktar"]));

                Ok(s.Call("DELETE", Receipt + "/000000000000002"));
                // Reading the deleted receipt ends in RESPONSE_IS_FAILED rather than a class code.
                Assert.Equal("RESPONSE_IS_FAILED", (string)s.Call("GET", Receipt + "/000000000000002")["ErrorCode"]);
                Assert.Equal(1, (int)s.Call("GET", Receipt)["TotalCount"]);
            }
        }

        [Fact]
        public void ReceiptProduce_NumbersInTheSeries_AndAFailedProductionReturnsTheKernelsError()
        {
            using (var s = new RestSession())
            {
                // With series USK the number becomes USK000000000001. AltRecKullan with AltRecNo 1
                // yields the single line HAM3 instead of the HAM1 and HAM2 lines of the other
                // tests.
                JToken made = Ok(s.Call("POST", Receipt + "/ReceiptProduce",
                    "{\"FisSeri\":\"USK\",\"UretSon_Mamul\":\"MAMUL1\",\"UretSon_Miktar\":1,\"AltRecKullan\":true,\"AltRecNo\":1}"))["Data"];
                Assert.Equal("USK000000000001", (string)made["UretSon_FisNo"]);
                Assert.Equal("HAM3", (string)made["Kalem"].Single()["StokKodu"]);

                // A product with no recipe fails with ErrorCode "3" while Data still echoes the
                // posted header. The count of 1 shows that nothing was saved for it.
                JObject failed = s.Call("POST", Receipt + "/ReceiptProduce", "{\"UretSon_Mamul\":\"RECETESIZ\",\"UretSon_Miktar\":1}");
                Assert.False((bool)failed["IsSuccessful"]);
                Assert.Equal("3", (string)failed["ErrorCode"]);
                Assert.Equal("RECETESIZ", (string)failed["Data"]["UretSon_Mamul"]);
                Assert.Equal(1, (int)s.Call("GET", Receipt)["TotalCount"]);
            }
        }

        [Fact]
        public void ProducerReceipt_IsSavedWithTwoLines_ListedAndItsLastNumberRead()
        {
            using (var s = new RestSession())
            {
                // ReadLastNumber takes the customer code as a bare JSON string and returns an
                // empty string while C1 has no receipt.
                Assert.Equal("", (string)Ok(s.Call("POST", "ProducerReceipt/ReadLastNumber", "\"C1\""))["Data"]);
                JToken saved = Ok(s.Call("POST", "ProducerReceipt", "{\"Ust\":{\"Cari_Kodu\":\"C1\",\"StopajOrani\":2},"
                    + "\"Kalems\":[{\"Stra_Kod\":\"BUGDAY\",\"Stra_Miktar\":100,\"Stra_Fiyat\":5},{\"Stra_Kod\":\"ARPA\",\"Stra_Miktar\":10,\"Stra_Fiyat\":4,\"Stra_StopajOrani\":4}]}"))["Data"];
                Assert.Equal(2, (int)saved["KalemAdedi"]);
                // The first line has no rate of its own and uses the header's 2 percent: 100 times
                // 5 is 500, giving 10. The second uses its own 4 percent: 10 times 4 is 40, giving
                // 1.6.
                Assert.Equal(new[] { 10.0, 1.6 }, saved["Kalems"].Select(k => (double)k["Stra_Stopaj"]));
                // NetTutar 528.4 is the 540 gross less the 11.6 stopaj, compared to 6 decimal
                // places.
                Assert.Equal(528.4, (double)saved["Ust"]["NetTutar"], 6);

                Assert.Equal("000000000000001", (string)Ok(s.Call("POST", "ProducerReceipt/ReadLastNumber", "\"C1\""))["Data"]);
                JObject list = Ok(s.Call("GET", "ProducerReceipt"));
                Assert.Equal(1, (int)list["TotalCount"]);
                Assert.Equal("C1", (string)list["Data"][0]["Ust"]["Cari_Kodu"]);
                Assert.Equal(new[] { "BUGDAY", "ARPA" }, list["Data"][0]["Kalems"].Select(k => (string)k["Stra_Kod"]));
            }
        }

        [Fact]
        public void Calls_TheProductionClassesRefuse_GiveTheirOwnErrors()
        {
            using (var s = new RestSession())
            {
                // The plain POST and PUT on the receipt endpoint are refused; only the named
                // actions create receipts.
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("POST", Receipt, "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PUT", Receipt + "/1", "{}")["ErrorCode"]);
                Assert.Equal("RESPONSE_IS_FAILED", (string)s.Call("POST", Receipt + "/GetFromProductionOrder", "\"YOK\"")["ErrorCode"]);
                // A read by key on ProducerReceipt ends in HTTP 500 with RESPONSE_IS_FAILED.
                Assert.Equal("RESPONSE_IS_FAILED", (string)s.Call("GET", "ProducerReceipt/1")["ErrorCode"]);
                Assert.Equal(500, s.LastStatus);
                // A receipt with an Ust and no Kalems is refused with DorlevelError.
                Assert.Equal("DorlevelError", (string)s.Call("POST", "ProducerReceipt", "{\"Ust\":{\"Cari_Kodu\":\"C1\"}}")["ErrorCode"]);
            }
        }
    }
}
