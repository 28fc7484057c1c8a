/*
 * Checks the Print endpoint, which renders a saved document by its key and a design number, and
 * the WorkFlow endpoint, which runs a workflow one step per call. Each print test first stores a
 * document through its own endpoint and then posts to Print/<kind>Printing. Printed passes the
 * reply through RestSession's static Ok, then decodes its Data as Base64 UTF-8 text, and the
 * assertions match headings and totals in that text. Failed lookups are expected to come back as
 * ComObjectFunctionFailed, and the plain verbs on Print as NotImplementedMethod.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using static Program.Tests.Rest.RestSession;

namespace Program.Tests.Rest
{
    /// <summary>Printing saved documents by design number (Print) and running workflow objects (WorkFlow) through the host's dispatch.</summary>
    public class PrintTests
    {
        /// <summary>The printed document a print call answered, decoded from Base64.</summary>
        private static string Printed(JObject res)
        {
            // Convert.FromBase64String throws a FormatException if Data is not valid Base64, so a
            // reply without printable content fails the test here.
            return Encoding.UTF8.GetString(Convert.FromBase64String((string)Ok(res)["Data"]));
        }

        [Fact]
        public void ItemSlipsPrinting_PrintsTheSavedInvoice()
        {
            using (var s = new RestSession())
            {
                Ok(s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C1\"}}"));
                Ok(s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S1\",\"SATIS_FIAT1\":10,\"KDV_ORANI\":20}}"));
                // One line of 2 units at SATIS_FIAT1 10 with KDV_ORANI 20 gives 20 plus 4, which
                // is the 24.00 grand total checked below.
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"A\",\"FatUst\":{\"CariKod\":\"C1\"},\"Kalems\":[{\"StokKodu\":\"S1\",\"STra_GCMIK\":2}]}"));
                // The invoice is looked up by its type, its number in series A and the customer.
                // The design number appears in the heading as "(dizayn 7)".
                string text = Printed(s.Call("POST", "Print/ItemSlipsPrinting", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"A00000000000001\",\"CustomerCode\":\"C1\",\"DesignNumber\":7}"));
                Assert.StartsWith("Satış Faturası A00000000000001  (dizayn 7)", text);
                Assert.Contains("Genel toplam: 24.00", text);
                // The same number under type ftAFat finds nothing and fails with
                // ComObjectFunctionFailed.
                Assert.Equal("ComObjectFunctionFailed", (string)s.Call("POST", "Print/ItemSlipsPrinting", "{\"DocumentType\":\"ftAFat\",\"DocumentNumber\":\"A00000000000001\",\"CustomerCode\":\"C1\"}")["ErrorCode"]);
            }
        }

        [Fact]
        public void GLSlipsPrinting_PrintsTheVoucherOfTheMonth()
        {
            using (var s = new RestSession())
            {
                Ok(s.Call("POST", "GLSlips", "{\"AyKodu\":3,\"Fisno\":\"F1\",\"Tarih\":\"2024-03-05T00:00:00\",\"Details\":[{\"HESAP_KODU\":\"100\",\"BORC\":150.5},{\"HESAP_KODU\":\"600\",\"ALACAK\":150.5}]}"));
                // The voucher is named by Month and GLSlipsId, and the heading shows them joined
                // as "3;F1". Month 4 does not match, so that call fails.
                string text = Printed(s.Call("POST", "Print/GLSlipsPrinting", "{\"Month\":3,\"GLSlipsId\":\"F1\",\"DesignNumber\":2}"));
                Assert.StartsWith("Yevmiye Fişi 3;F1  (dizayn 2)", text);
                Assert.Contains("Toplam borç: 150.50  Toplam alacak: 150.50", text);
                Assert.Equal("ComObjectFunctionFailed", (string)s.Call("POST", "Print/GLSlipsPrinting", "{\"Month\":4,\"GLSlipsId\":\"F1\"}")["ErrorCode"]);
            }
        }

        [Fact]
        public void CheckAndPNotesMainPrinting_PrintsTheDocumentOfItsType()
        {
            using (var s = new RestSession())
            {
                // The two documents total 500 plus 700, giving the count of 2 and the 1200.00
                // checked in the printed text.
                Ok(s.Call("POST", "CheckAndPNotesMain", "{\"Tip\":\"Cek\",\"CekSenEvrakKaydetmeTip\":\"ekYeni\",\"Evraklar\":[{\"SC_SERINO\":\"A-1\",\"SC_TUTAR\":500},{\"SC_SERINO\":\"A-2\",\"SC_TUTAR\":700}]}"));
                string text = Printed(s.Call("POST", "Print/CheckAndPNotesMainPrinting", "{\"Tip\":\"Cek\",\"BordroNo\":\"000000000000001\",\"DesignNumber\":3}"));
                Assert.StartsWith("Müşteri Çeki Bordrosu 000000000000001  (dizayn 3)", text);
                Assert.Contains("Evrak sayısı: 2  Toplam: 1200.00", text);
                // The type picks the table: no note document has that number; a missing type fails inside the try.
                Assert.Equal("ComObjectFunctionFailed", (string)s.Call("POST", "Print/CheckAndPNotesMainPrinting", "{\"Tip\":\"Senet\",\"BordroNo\":\"000000000000001\"}")["ErrorCode"]);
                Assert.Equal("ComObjectFunctionFailed", (string)s.Call("POST", "Print/CheckAndPNotesMainPrinting", "{\"BordroNo\":\"000000000000001\"}")["ErrorCode"]);
            }
        }

        [Fact]
        public void SafeDepositsPrinting_PrintsTheCashRecordWithItsVatLines()
        {
            using (var s = new RestSession())
            {
                // The single VAT line of 20 percent on a MATRAH of 40 gives 8.00 of KDV, and 40
                // plus 8 gives the 48.00 amount.
                Ok(s.Call("POST", "SafeDeposits", "{\"KSMAS_KOD\":\"K01\",\"Tip\":\"M\",\"KOD\":\"770.01\",\"KdvKalems\":[{\"KDV_ORANI\":20,\"MATRAH\":40}]}"));
                // The record is addressed by Sira alone, while the heading shows "K01;1".
                // PrintingType kbMakbuz and kbFis choose two different layouts of the same record.
                string text = Printed(s.Call("POST", "Print/SafeDepositsPrinting", "{\"Sira\":1,\"DesignNumber\":4,\"PrintingType\":\"kbMakbuz\"}"));
                Assert.StartsWith("Tediye Makbuzu K01;1  (dizayn 4)", text);
                Assert.Contains("KDV %20.00  Matrah: 40.00  KDV: 8.00", text);
                Assert.Contains("Tutar: 48.00", text);
                Assert.StartsWith("Kasa Fişi", Printed(s.Call("POST", "Print/SafeDepositsPrinting", "{\"Sira\":1,\"PrintingType\":\"kbFis\"}")));
                // Sira 9 matches no record and fails with ComObjectFunctionFailed.
                Assert.Equal("ComObjectFunctionFailed", (string)s.Call("POST", "Print/SafeDepositsPrinting", "{\"Sira\":9}")["ErrorCode"]);
            }
        }

        [Fact]
        public void StatementsHeaderPrinting_PrintsTheStatementWithItsSigners()
        {
            using (var s = new RestSession())
            {
                Ok(s.Call("POST", "StatementsHeader", "{\"Seri_No\":\"A\",\"Kalemler\":[{\"DekontTip\":\"dtCari\",\"KOD\":\"C1\",\"BORC\":80},{\"DekontTip\":\"dtMuhasebe\",\"KOD\":\"600\",\"ALACAK\":80}]}"));
                string text = Printed(s.Call("POST", "Print/StatementsHeaderPrinting",
                    "{\"DesignNumber\":5,\"Seri_No\":\"A\",\"Dekont_No\":1,\"PersonPrepared\":\"Ali\",\"PersonConfirmed\":\"Can\",\"PersonChecked\":\"Ece\"}"));
                Assert.StartsWith("Dekont A;1  (dizayn 5)", text);
                Assert.Contains("Toplam borç: 80.00  Toplam alacak: 80.00", text);
                // The request names the signers in the order prepared, confirmed, checked, but the
                // printed line puts PersonChecked's Ece before PersonConfirmed's Can.
                Assert.Contains("Hazırlayan: Ali  Kontrol eden: Ece  Onaylayan: Can", text);
            }
        }

        [Fact]
        public void Print_PlainVerbsAreNotImplemented_AndAWrongParameterThrows()
        {
            using (var s = new RestSession())
            {
                // Every plain verb on Print, with or without a key, is expected to give
                // NotImplementedMethod. Only the named POST actions print.
                foreach (string[] call in new[] { new[] { "GET", "Print" }, new[] { "GET", "Print/1" }, new[] { "POST", "Print" },
                    new[] { "PUT", "Print/1" }, new[] { "PATCH", "Print/1" }, new[] { "DELETE", "Print/1" } })
                {
                    Assert.Equal("NotImplementedMethod", (string)s.Call(call[0], call[1], "{}")["ErrorCode"]);
                }
                // The parameter's cast stands before the try, so a parameter of the wrong kind fails in the dispatcher.
                Assert.Equal("RESPONSE_IS_FAILED", (string)s.Call("POST", "Print/GLSlipsPrinting", "5")["ErrorCode"]);
                Assert.Equal(500, s.LastStatus);
            }
        }

        [Fact]
        public void WorkFlow_IsListedAndRunStepByStepUntilDone()
        {
            using (var s = new RestSession())
            {
                // The listing's order is not relied on; the codes are sorted before they are
                // compared.
                JObject list = Ok(s.Call("GET", "WorkFlow"));
                Assert.Equal(new[] { "FATURAKONTROL", "SATINALMA" }, list["Data"].Select(w => (string)w["ISAKIS_KODU"]).OrderBy(k => k));
                // Each POST advances the named workflow by one step. The first run reports ADIM 1
                // with DURUM D, and the second run reports DURUM T.
                JObject run = Ok(s.Call("POST", "WorkFlow", "{\"ISAKIS_KODU\":\"SATINALMA\"}"));
                Assert.Equal(1, (int)run["Data"]["ADIM"]);
                Assert.Equal("D", (string)run["Data"]["DURUM"]);
                Assert.Equal("T", (string)Ok(s.Call("POST", "WorkFlow", "{\"ISAKIS_KODU\":\"SATINALMA\"}"))["Data"]["DURUM"]);
                // The finished run is found by a q filter on DURUM, and it records ADMIN as the
                // user who ran it.
                Assert.Equal("ADMIN", (string)Ok(s.Call("GET", "WorkFlow", query: "q=DURUM = 'T'"))["Data"].Single()["CALISTIRAN"]);
                // Running a finished workflow again fails with ERR_DORLEVEL, the same code an
                // unknown workflow code gives.
                Assert.Equal("ERR_DORLEVEL", (string)s.Call("POST", "WorkFlow", "{\"ISAKIS_KODU\":\"SATINALMA\"}")["ErrorCode"]);
                Assert.Equal("ERR_DORLEVEL", (string)s.Call("POST", "WorkFlow", "{\"ISAKIS_KODU\":\"YOK\"}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PUT", "WorkFlow/SATINALMA", "{}")["ErrorCode"]);
            }
        }
    }
}
