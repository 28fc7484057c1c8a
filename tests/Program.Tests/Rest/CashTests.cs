/*
 * Drives the REST host through RestSession to save, list, read and delete cash desk records
 * (SafeDeposits), mixed receipts and cheque/note portfolio documents, and checks the computed
 * fields and error codes it returns. Each test opens its own session and disposes it at the end.
 * Within a test, later calls read what earlier calls saved, so the order of calls matters.
 * Responses are JSON envelopes carrying IsSuccessful, ErrorCode, ErrorDesc, Data and, for lists,
 * TotalCount.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    /// <summary>Cash records, quick collections and cheque/note portfolio documents through the host's dispatch.</summary>
    public class CashTests
    {
        /// <summary>
        /// A Tip C record of 100 into desk K01 against account 120.01; the host marks it as
        /// incoming (IO G).
        /// </summary>
        private const string Tahsilat = "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"C\",\"KOD\":\"120.01\",\"TUTAR\":100,\"TARIH\":\"2026-01-05\"}";
        /// <summary>
        /// A Tip M record with no TUTAR. The host fills the first VAT line's amount as 20% of 40 =
        /// 8, keeps the given 1 on the second line, and totals 40 + 8 + 10 + 1 = 59.
        /// </summary>
        private const string Tediye = "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"M\",\"KOD\":\"770.01\",\"TARIH\":\"2026-01-06\","
            + "\"KdvKalems\":[{\"KDV_ORANI\":20,\"MATRAH\":40},{\"KDV_ORANI\":10,\"MATRAH\":10,\"KDV_TUTARI\":1}]}";

        [Fact]
        public void SafeDeposits_CollectionAndPaymentWithVat_AreListedReadAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject c = s.Call("POST", "SafeDeposits", Tahsilat);
                Assert.True((bool)c["IsSuccessful"], (string)c["ErrorDesc"]);
                // IO is derived from Tip: G for the Tip C record here, C for the Tip M record
                // below.
                Assert.Equal("G", (string)c["Data"]["IO"]);
                JObject m = s.Call("POST", "SafeDeposits", Tediye);
                Assert.Equal("C", (string)m["Data"]["IO"]);
                Assert.Equal(new[] { 8.0, 1.0 }, m["Data"]["KdvKalems"].Select(k => (double)k["KDV_TUTARI"]));
                Assert.Equal(59.0, (double)m["Data"]["TUTAR"]);

                // The q parameter filters by an expression on the record columns; only the Tip M
                // record is outgoing.
                JObject list = s.Call("GET", "SafeDeposits", query: "q=IO = 'C'");
                Assert.Equal(1, (int)list["TotalCount"]);
                Assert.Equal("M", (string)list["Data"][0]["Tip"]);
                // With expand=full each listed record includes its VAT lines; index 1 is the Tip M
                // record, the second one saved.
                Assert.Equal(2, s.Call("GET", "SafeDeposits", query: "expand=full")["Data"][1]["KdvKalems"].Count());

                // SIRA is the record's key in the path for reading and deleting.
                int sira = (int)m["Data"]["SIRA"];
                Assert.Equal(40.0, (double)s.Call("GET", "SafeDeposits/" + sira)["Data"]["KdvKalems"][0]["MATRAH"]);
                Assert.True((bool)s.Call("DELETE", "SafeDeposits/" + sira)["IsSuccessful"]);
                Assert.False((bool)s.Call("GET", "SafeDeposits/" + sira)["IsSuccessful"]);
                // Only the Tip C record remains after the delete.
                Assert.Equal(1, (int)s.Call("GET", "SafeDeposits")["TotalCount"]);
            }
        }

        [Fact]
        public void SafeDeposits_LastBalance_CountsInsOutsAndTransfers()
        {
            using (var s = new RestSession())
            {
                s.Call("POST", "SafeDeposits", Tahsilat);
                s.Call("POST", "SafeDeposits", Tediye);
                // A Tip B transfer of 11 from desk K01 to desk K02.
                s.Call("POST", "SafeDeposits", "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"B\",\"KOD\":\"K02\",\"TUTAR\":11}");
                // The body is a bare number. With the three records above, BAKIYE is 100 in less
                // 59 and 11 out = 30, and GIRIS counts only the 100 in.
                JObject b = s.Call("POST", "SafeDeposits/GetInternalLastSafeDepositBalance", "1");
                Assert.True((bool)b["IsSuccessful"], (string)b["ErrorDesc"]);
                Assert.Equal(100.0, (double)b["Data"]["GIRIS"]);
                Assert.Equal(30.0, (double)b["Data"]["BAKIYE"]);
                Assert.Equal(11.0, (double)s.Call("POST", "SafeDeposits/GetInternalLastSafeDepositBalance", "4")["Data"]["BAKIYE"]);
                // A number that matches nothing gives an unsuccessful response.
                Assert.False((bool)s.Call("POST", "SafeDeposits/GetInternalLastSafeDepositBalance", "99")["IsSuccessful"]);
            }
        }

        [Fact]
        public void SafeDeposits_RefusedOperations()
        {
            using (var s = new RestSession())
            {
                // An unknown Tip is reported as successful but returns no Data and saves nothing,
                // as the zero count on the next line shows.
                JObject unknown = s.Call("POST", "SafeDeposits", "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"X\",\"TUTAR\":5}");
                Assert.True((bool)unknown["IsSuccessful"]);
                Assert.Null(unknown["Data"]);
                Assert.Equal(0, (int)s.Call("GET", "SafeDeposits")["TotalCount"]);
                // Tip E refers to a portfolio document by KOD; an unknown KOD fails while the
                // record is being prepared, and so does a non-numeric key on delete.
                Assert.Equal("ERR_GNRL_PREPARE", (string)s.Call("POST", "SafeDeposits", "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"E\",\"KOD\":\"YOK\"}")["ErrorCode"]);
                Assert.Equal("ERR_GNRL_PREPARE", (string)s.Call("DELETE", "SafeDeposits/abc")["ErrorCode"]);
                // SafeDeposits has no route for PUT.
                Assert.Equal("ERR_SERVICE_NOT_FOUND", (string)s.Call("PUT", "SafeDeposits/1", Tahsilat)["ErrorCode"]);
            }
        }

        [Fact]
        public void SafeDeposits_OwnChequePayment_PaysTheChequesAmount()
        {
            using (var s = new RestSession())
            {
                // Saves a cheque slip of 250 first; its document is numbered 000000000000001, the
                // KOD used on the next line.
                s.Call("POST", "CheckAndPNotesMain", "{\"Tip\":\"CekBordro\",\"CekSenEvrakKaydetmeTip\":\"ekYeni\",\"Evraklar\":[{\"SC_VERENK\":\"320.01\",\"SC_TUTAR\":250}]}");
                // Tip E takes its TUTAR from the referenced cheque rather than from the body, and
                // the record is outgoing.
                JObject e = s.Call("POST", "SafeDeposits", "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"E\",\"KOD\":\"000000000000001\"}");
                Assert.True((bool)e["IsSuccessful"], (string)e["ErrorDesc"]);
                Assert.Equal(250.0, (double)e["Data"]["TUTAR"]);
                Assert.Equal("C", (string)e["Data"]["IO"]);
            }
        }

        [Fact]
        public void MixedReceipts_DocumentWithTwoLines_IsSavedReadAndDeleted()
        {
            using (var s = new RestSession())
            {
                // The two receipt lines, 70 and 30, are numbered by the host as SiraNo 1 and 2 in
                // order.
                const string doc = "{\"KasaKod\":\"K01\",\"BelgeNo\":\"HT1\",\"CariKod\":\"120.01\",\"IslemTarihi\":\"2026-01-05\","
                    + "\"Tahsilats\":[{\"TahsilatTipi\":\"N\",\"Tutar\":70},{\"TahsilatTipi\":\"K\",\"Tutar\":30}]}";
                JObject saved = s.Call("POST", "MixedReceiptsMain", doc);
                Assert.True((bool)saved["IsSuccessful"], (string)saved["ErrorDesc"]);
                Assert.Equal(new[] { 1, 2 }, saved["Data"]["Tahsilats"].Select(t => (int)t["SiraNo"]));
                // Saving the same document again is refused, because its key already exists.
                Assert.Equal("NESNE_OLUSTURULAMADI", (string)s.Call("POST", "MixedReceiptsMain", doc)["ErrorCode"]);

                // The document key is desk, document number, account and date joined by
                // semicolons.
                const string id = "MixedReceiptsMain/K01;HT1;120.01;2026-01-05";
                Assert.Equal(30.0, (double)s.Call("GET", id)["Data"]["Tahsilats"][1]["Tutar"]);
                Assert.True((bool)s.Call("DELETE", id)["IsSuccessful"]);
                Assert.Equal("NESNE_OLUSTURULAMADI", (string)s.Call("GET", id)["ErrorCode"]);
                // Deleting a document that no longer exists gives the same code as reading one.
                Assert.Equal("NESNE_OLUSTURULAMADI", (string)s.Call("DELETE", id)["ErrorCode"]);
                // Listing without a key is not supported for this resource.
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("GET", "MixedReceiptsMain")["ErrorCode"]);
            }
        }

        [Fact]
        public void CheckAndPNotes_PortfolioWithTwoCheques_IsNumberedListedReadAndDeleted()
        {
            using (var s = new RestSession())
            {
                // The host numbers portfolio documents: the slip gets a 15-digit BordroNo and each
                // cheque gets its own SC_NO, both counting from 1.
                const string doc = "{\"Tip\":\"Cek\",\"CekSenEvrakKaydetmeTip\":\"ekYeni\",\"Evraklar\":["
                    + "{\"SC_SERINO\":\"A-1\",\"SC_VERENK\":\"120.01\",\"SC_VADE\":\"2026-03-01\",\"SC_TUTAR\":500},"
                    + "{\"SC_SERINO\":\"A-2\",\"SC_VERENK\":\"120.01\",\"SC_VADE\":\"2026-04-01\",\"SC_TUTAR\":700}]}";
                JObject saved = s.Call("POST", "CheckAndPNotesMain", doc);
                Assert.True((bool)saved["IsSuccessful"], (string)saved["ErrorDesc"]);
                Assert.Equal("000000000000001", (string)saved["Data"]["BordroNo"]);
                Assert.Equal(new[] { "000000000000001", "000000000000002" }, saved["Data"]["Evraklar"].Select(e => (string)e["SC_NO"]));
                // A second, identical slip is numbered 000000000000002, so the list below holds
                // two.
                s.Call("POST", "CheckAndPNotesMain", doc);

                // For this resource the kind to list is sent as a JSON string body, even on GET.
                JObject list = s.Call("GET", "CheckAndPNotesMain", "\"Cek\"");
                Assert.True((bool)list["IsSuccessful"], (string)list["ErrorDesc"]);
                Assert.Equal(2, (int)list["TotalCount"]);
                // offset=1 skips the first slip, leaving only the second, which still carries both
                // of its cheques.
                JObject page = s.Call("GET", "CheckAndPNotesMain", "\"Cek\"", "offset=1");
                Assert.Equal("000000000000002", (string)page["Data"].Single()["BordroNo"]);
                Assert.Equal(2, page["Data"][0]["Evraklar"].Count());
                Assert.Equal(0, (int)s.Call("GET", "CheckAndPNotesMain", "\"Senet\"")["TotalCount"]);

                // A single slip is addressed as kind;BordroNo, and index 1 is its 700 cheque.
                Assert.Equal(700.0, (double)s.Call("GET", "CheckAndPNotesMain/Cek;000000000000002")["Data"]["Evraklar"][1]["SC_TUTAR"]);
                Assert.True((bool)s.Call("DELETE", "CheckAndPNotesMain/Cek;000000000000001")["IsSuccessful"]);
                Assert.False((bool)s.Call("GET", "CheckAndPNotesMain/Cek;000000000000001")["IsSuccessful"]);
                Assert.Equal(1, (int)s.Call("GET", "CheckAndPNotesMain", "\"Cek\"")["TotalCount"]);
            }
        }

        [Fact]
        public void CheckAndPNotes_RefusedOperations()
        {
            using (var s = new RestSession())
            {
                // A slip with no Evraklar is refused when the model is mapped, and so is an ekEkle
                // onto slip B9, which does not exist.
                Assert.Equal("Model_To_Com_Error", (string)s.Call("POST", "CheckAndPNotesMain", "{\"Tip\":\"Cek\",\"CekSenEvrakKaydetmeTip\":\"ekYeni\"}")["ErrorCode"]);
                Assert.Equal("Model_To_Com_Error", (string)s.Call("POST", "CheckAndPNotesMain",
                    "{\"Tip\":\"Cek\",\"BordroNo\":\"B9\",\"CekSenEvrakKaydetmeTip\":\"ekEkle\",\"Evraklar\":[{\"SC_TUTAR\":1}]}")["ErrorCode"]);
                // Deleting a slip that does not exist fails with its own delete error.
                Assert.Equal("CekSen_Del_Error", (string)s.Call("DELETE", "CheckAndPNotesMain/Senet;B9")["ErrorCode"]);
                // Listing with no kind body fails while the paged query is built.
                Assert.Equal("Pager_Script_Index_Error", (string)s.Call("GET", "CheckAndPNotesMain")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PUT", "CheckAndPNotesMain/Cek;1", "{}")["ErrorCode"]);
            }
        }
    }
}
