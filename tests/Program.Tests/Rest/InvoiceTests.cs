/*
 * Drives the REST host's document services through RestSession. These cover item slips (invoices,
 * dispatches, orders, warehouse slips) with their numbering, totals, pack and assortment
 * expansion, conversions and renames, plus batch invoicing, dynamic warehouse cell slips and
 * e-document records. Open seeds each session with customers, stock cards and a pack, and
 * NewDocument posts a header together with the shared Lines, so most totals checked below come
 * from Lines priced against those cards. Each test disposes its own session, and within a test
 * later calls depend on what earlier calls saved. Calls whose success matters go through Ok;
 * refused calls are checked on IsSuccessful or ErrorCode.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;
using static Program.Tests.Rest.RestSession;

namespace Program.Tests.Rest
{
    /// <summary>Documents (ItemSlips), batch invoicing, dynamic warehouse slips and e-documents through the host's dispatch.</summary>
    public class InvoiceTests
    {
        /// <summary>
        /// Two lines shared by most tests. S1 × 2 has no price, so it takes the card's price and
        /// 20% VAT; S2 × 1 is priced at 5.5 with 10% VAT, serial X1 and two line notes. At sales
        /// prices this gives 20 + 5.5 = 25.5 net, 4 + 0.55 = 4.55 VAT and 30.05 in total.
        /// </summary>
        private const string Lines = "\"Kalems\":[{\"StokKodu\":\"S1\",\"STra_GCMIK\":2},"
            + "{\"StokKodu\":\"S2\",\"STra_GCMIK\":1,\"STra_BF\":5.5,\"STra_KDV\":10,\"SeriTakibi\":\"E\",\"KalemSeri\":[{\"Seri1\":\"X1\",\"Miktar\":1}],\"SatirBaziAciks\":[\"bir\",\"iki\"]}]";

        /// <summary>A session with customers C1, C2, C7, T1 and stock cards S1 (sales 10, purchase 8, VAT 20), S2 and pack K1 (S1 + 2 × S2).</summary>
        private static RestSession Open()
        {
            var s = new RestSession();
            foreach (string cari in new[] { "C1", "C2", "C7", "T1" })
            {
                Ok(s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"" + cari + "\"}}"));
            }
            Ok(s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S1\",\"SATIS_FIAT1\":10,\"ALIS_FIAT1\":8,\"KDV_ORANI\":20,\"DEPO_KODU\":1}}"));
            Ok(s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S2\"}}"));
            Ok(s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"K1\",\"SATIS_FIAT1\":50,\"KDV_ORANI\":20}}"));
            // Pack contents are written straight into the table: K1 holds one S1 and two S2.
            s.Execute("INSERT INTO TBLKOLIICERIK (KOLI_KODU, STOK_KODU, MIKTAR) SELECT 'K1', 'S1', 1 UNION ALL SELECT 'K1', 'S2', 2");
            return s;
        }

        private static JObject NewDocument(RestSession s, string type, string number, string cari)
        {
            // With no number, the body carries Seri A and no FATIRS_NO, and the host numbers the
            // document itself; with a number, Seri is left out and FATIRS_NO is sent instead.
            string no = number == null ? "\"Seri\":\"A\"," : "";
            string header = number == null ? "" : $"\"FATIRS_NO\":\"{number}\",";
            // The doubled braces in the interpolated string produce literal JSON braces.
            return Ok(s.Call("POST", "ItemSlips", $"{{\"FaturaTip\":\"{type}\",{no}\"FatUst\":{{{header}\"CariKod\":\"{cari}\",\"Tarih\":\"2026-01-05\"}},{Lines}}}"));
        }

        [Fact]
        public void SalesInvoice_IsNumberedSavedListedAndRead()
        {
            using (RestSession s = Open())
            {
                JObject created = NewDocument(s, "ftSFat", null, "C1");
                // The number is series A followed by a 14-digit counter starting at 1.
                Assert.Equal("A00000000000001", (string)created["Data"]["FatUst"]["FATIRS_NO"]);
                Assert.Equal(30.05, (double)created["Data"]["FatUst"]["GENELTOPLAM"], 2);
                JArray kalems = (JArray)created["Data"]["Kalems"];
                Assert.Equal("X1", (string)kalems[1]["KalemSeri"][0]["Seri1"]);
                Assert.Equal(new[] { "bir", "iki" }, kalems[1]["SatirBaziAciks"].Select(x => (string)x));
                Assert.Equal("A00000000000002", (string)NewDocument(s, "ftSFat", null, "C2")["Data"]["FatUst"]["FATIRS_NO"]);

                // limit=1 returns one document, but TotalCount still counts both, and each listed
                // document carries its lines.
                JObject list = Ok(s.Call("GET", "ItemSlips", "\"ftSFat\"", "limit=1"));
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal(2, list["Data"][0]["Kalems"].Count());
                Assert.Equal(0, (int)Ok(s.Call("GET", "ItemSlips", "\"ftAFat\""))["TotalCount"]);

                // A document is addressed as type;number;customer.
                JObject read = Ok(s.Call("GET", "ItemSlips/ftSFat;A00000000000001;C1"));
                Assert.Equal("S2", (string)read["Data"]["Kalems"][1]["StokKodu"]);
                Assert.False((bool)s.Call("GET", "ItemSlips/ftSFat;A00000000000009;C1")["IsSuccessful"]);

                // Both saved invoices post their two lines as stock moves, 4 in all; move 1 is the
                // S2 line of the first invoice, outgoing (C), quantity 1.
                JToken moves = Ok(s.Call("GET", "ItemTransactions"))["Data"];
                Assert.Equal(4, moves.Count());
                Assert.Equal(new[] { "S2", "A00000000000001", "C" }, new[] { "STOK_KODU", "FISNO", "STHAR_GCKOD" }.Select(c => (string)moves[1][c]));
                Assert.Equal(1.0, (double)moves[1]["STHAR_GCMIK"]);
            }
        }

        [Fact]
        public void Lines_TakeStockDefaults_MixedPacksAssortmentsAndCollections()
        {
            using (RestSession s = Open())
            {
                // Seri EFA with EfaturaCarisiMi set gives a number that starts with EFA and the
                // current year. The pack line and the assortment line are expanded as checked
                // below, and the collection line is stored in its own table.
                JObject res = Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"EFA\",\"FatUst\":{\"CariKod\":\"C1\",\"EfaturaCarisiMi\":true},"
                    + "\"Kalems\":[{\"StokKodu\":\"K1\",\"STra_GCMIK\":3},{\"StokKodu\":\"S2\",\"Asorti\":[{\"AsortiKod\":\"A1\",\"AozDegerKod\":\"36\",\"SetMiktar\":4,\"Fiyat\":2.5}]}],"
                    + "\"Tahsilats\":[{\"TahsilatTipi\":\"N\",\"Tutar\":50}]}"));
                Assert.StartsWith("EFA" + DateTime.Now.Year, (string)res["Data"]["FatUst"]["FATIRS_NO"]);
                JArray k = (JArray)res["Data"]["Kalems"];
                // K1 × 3 becomes S1 × 3 and S2 × 6 (one S1 and two S2 per pack), both tagged with
                // KOLI_KODU K1; the assortment becomes an S2 line of SetMiktar 4 with no pack
                // code.
                Assert.Equal(new[] { "S1", "S2", "S2" }, k.Select(x => (string)x["StokKodu"]));
                Assert.Equal(new[] { 3.0, 6.0, 4.0 }, k.Select(x => (double)x["STra_GCMIK"]));
                Assert.Equal(new[] { "K1", "K1", null }, k.Select(x => (string)x["KOLI_KODU"]));
                // The assortment line's amount is 4 × 2.5 = 10.
                Assert.Equal(10.0, (double)k[2]["STra_TUTAR"], 2);
                Assert.Equal(50, (double)Ok(s.Call("POST", "Query", "{\"TSql\":\"SELECT Tutar FROM TBLFATTAHSILAT\"}"))["Data"].Single()["Tutar"]);

                // An unknown stock code or customer code is refused, and ErrorDesc names the code.
                Assert.Contains("S9", (string)s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"FatUst\":{\"FATIRS_NO\":\"X\",\"CariKod\":\"C1\"},\"Kalems\":[{\"StokKodu\":\"S9\"}]}")["ErrorDesc"]);
                Assert.Contains("C9", (string)s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"FatUst\":{\"FATIRS_NO\":\"X\",\"CariKod\":\"C9\"}," + Lines + "}")["ErrorDesc"]);
            }
        }

        [Fact]
        public void WarehouseSlips_AreListedByTheirKindWithoutCustomer()
        {
            using (RestSession s = Open())
            {
                // Warehouse slips carry no customer, and the same number D1 is used for two kinds
                // without a clash.
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftDepo\",\"FatUst\":{\"FATIRS_NO\":\"D1\"}," + Lines + "}"));
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftAmbarG\",\"FatUst\":{\"FATIRS_NO\":\"D1\"},\"Kalems\":[{\"StokKodu\":\"S1\"}]}"));
                JObject depo = Ok(s.Call("GET", "ItemSlips", "\"ftDepo\""));
                Assert.Equal(1, (int)depo["TotalCount"]);
                Assert.Equal(2, depo["Data"][0]["Kalems"].Count());
                JObject ambar = Ok(s.Call("GET", "ItemSlips", "\"ftAmbarG\""));
                Assert.Equal("S1", (string)ambar["Data"].Single()["Kalems"].Single()["StokKodu"]);
                // A kind with no saved slips lists none.
                Assert.Equal(0, (int)Ok(s.Call("GET", "ItemSlips", "\"ftLokalDepo\""))["TotalCount"]);
                // For warehouse slips the customer part of the key is left empty.
                Assert.Equal("S2", (string)Ok(s.Call("GET", "ItemSlips/ftDepo;D1;"))["Data"]["Kalems"][1]["StokKodu"]);
            }
        }

        [Fact]
        public void WarehouseReceiptAndIssue_OfOneNumber_KeepTheirOwnLines()
        {
            using (RestSession s = Open())
            {
                // The receipt and the issue share number W1; the issue's serial is changed to Y1
                // so that reads can tell their lines apart.
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftAmbarG\",\"FatUst\":{\"FATIRS_NO\":\"W1\"}," + Lines + "}"));
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftAmbarC\",\"FatUst\":{\"FATIRS_NO\":\"W1\"}," + Lines.Replace("X1", "Y1") + "}"));
                foreach (string tip in new[] { "ftAmbarG", "ftAmbarC" })
                {
                    JToken slip = Ok(s.Call("GET", "ItemSlips", $"\"{tip}\""))["Data"].Single();
                    Assert.Equal(tip, (string)slip["FatUst"]["Tip"]);
                    Assert.Equal(2, slip["Kalems"].Count());
                    // Each kind reads back its own serial on its S2 line.
                    Assert.Equal(tip == "ftAmbarG" ? "X1" : "Y1", (string)Ok(s.Call("GET", $"ItemSlips/{tip};W1;"))["Data"]["Kalems"].Single(x => (string)x["StokKodu"] == "S2")["KalemSeri"].Single()["Seri1"]);
                }
                // Deleting the issue must leave the receipt's lines, serial and notes intact, as
                // the checks that follow confirm.
                Ok(s.Call("DELETE", "ItemSlips/ftAmbarC;W1;"));
                JArray kept = (JArray)Ok(s.Call("GET", "ItemSlips/ftAmbarG;W1;"))["Data"]["Kalems"];
                Assert.Equal(new[] { "S1", "S2" }, kept.Select(x => (string)x["StokKodu"]));
                Assert.Equal("X1", (string)kept[1]["KalemSeri"].Single()["Seri1"]);
                Assert.Equal(new[] { "bir", "iki" }, kept[1]["SatirBaziAciks"].Select(x => (string)x));
            }
        }

        [Fact]
        public void Calculate_GivesTotalsWithoutSaving()
        {
            using (RestSession s = Open())
            {
                // Calculate returns totals for the posted body without storing it: 25.5 net and
                // 4.55 VAT as traced on Lines, with S1's line at 2 × 10 = 20.
                JObject calc = Ok(s.Call("POST", "ItemSlips/Calculate", $"{{\"FaturaTip\":\"ftSFat\",\"FatUst\":{{\"CariKod\":\"C1\"}},{Lines}}}"));
                Assert.Equal(25.5, (double)calc["Data"]["FatUst"]["BRUTTUTAR"], 2);
                Assert.Equal(4.55, (double)calc["Data"]["FatUst"]["KDV"], 2);
                Assert.Equal(20.0, (double)calc["Data"]["Kalems"][0]["STra_TUTAR"], 2);
                // YedekKalems is returned too, and its first line has a zero amount.
                Assert.Equal(0, (double)calc["Data"]["YedekKalems"][0]["STra_TUTAR"]);
                // Nothing was saved, so no sales invoice is listed.
                Assert.Equal(0, (int)s.Call("GET", "ItemSlips", "\"ftSFat\"")["TotalCount"]);
            }
        }

        [Fact]
        public void Invoice_GivesHtmlAndPrintOutput_AndNumbers()
        {
            using (RestSession s = Open())
            {
                // Invoice F1 for C1; the key below names it for each document operation.
                NewDocument(s, "ftSFat", "F1", "C1");
                const string key = "\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F1\",\"CustomerCode\":\"C1\"";
                // The HTML returned for this key and Code D1 carries the S2 stock code in a table
                // cell.
                string html = (string)Ok(s.Call("POST", "ItemSlips/GetHtmlItemSlips", "{" + key + ",\"Code\":\"D1\"}"))["Data"];
                Assert.Contains("<td>S2</td>", html);
                // Printing returns its output Base64-encoded; decoded, it carries the 30.05 total.
                string print = (string)Ok(s.Call("POST", "ItemSlips/Printing", "{" + key + ",\"DesignNumber\":3}"))["Data"];
                Assert.Contains("Genel toplam: 30.05", Encoding.UTF8.GetString(Convert.FromBase64String(print)));
                // IncrementNumber raises the numeric tail of Code, so F1 becomes F2.
                Assert.Equal("F2", (string)Ok(s.Call("POST", "ItemSlips/IncrementNumber", "{" + key + ",\"Code\":\"F1\"}"))["Data"]);
                // NewNumber starts series B at its first number: B followed by a 14-digit counter.
                Assert.Equal("B00000000000001", (string)Ok(s.Call("POST", "ItemSlips/NewNumber", "{" + key + ",\"Code\":\"B\"}"))["Data"]);
                Assert.StartsWith("EFA" + DateTime.Now.Year, (string)Ok(s.Call("POST", "ItemSlips/NewEItemSlipsNumber", "{" + key + ",\"Code\":\"EFA\"}"))["Data"]);
                // Design code 2 is accepted, while a non-numeric code makes the query fail.
                Ok(s.Call("POST", "ItemSlips/SendEMailDesign", "{" + key + ",\"Code\":\"2\"}"));
                Assert.Equal("QUERY_ERROR", (string)s.Call("POST", "ItemSlips/SendEMailDesign", "{" + key + ",\"Code\":\"x\"}")["ErrorCode"]);
            }
        }

        [Fact]
        public void Invoice_NumberAndCodeChange_ThenDelete()
        {
            using (RestSession s = Open())
            {
                NewDocument(s, "ftSFat", "F1", "C1");
                NewDocument(s, "ftSFat", "F2", "C1");
                // Renumbering F1 to F9 keeps its lines and serials, as the read under F9 shows.
                Ok(s.Call("POST", "ItemSlips/ChangeNumber", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F1\",\"CustomerCode\":\"C1\",\"NewDocumentNumber\":\"F9\"}"));
                Assert.Equal("X1", (string)Ok(s.Call("GET", "ItemSlips/ftSFat;F9;C1"))["Data"]["Kalems"][1]["KalemSeri"][0]["Seri1"]);
                // Renumbering onto F2, which already exists, is refused.
                Assert.False((bool)s.Call("POST", "ItemSlips/ChangeNumber", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F9\",\"CustomerCode\":\"C1\",\"NewDocumentNumber\":\"F2\"}")["IsSuccessful"]);
                // ChangeCode moves the document to customer C7, so the delete must use the new
                // key.
                Ok(s.Call("POST", "ItemSlips/ChangeCode", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F9\",\"CustomerCode\":\"C1\",\"NewCustomerCode\":\"C7\"}"));
                Ok(s.Call("DELETE", "ItemSlips/ftSFat;F9;C7"));
                Assert.False((bool)s.Call("GET", "ItemSlips/ftSFat;F9;C7")["IsSuccessful"]);
                // Only F2 remains.
                Assert.Equal(1, (int)s.Call("GET", "ItemSlips", "\"ftSFat\"")["TotalCount"]);
                Assert.Equal("UNSUPPORTED_METHOD", (string)s.Call("PUT", "ItemSlips/ftSFat;F2;C1", "{}")["ErrorCode"]);
                // F2 still exists, so saving another document with that number for C1 fails.
                Assert.False((bool)s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"FatUst\":{\"FATIRS_NO\":\"F2\",\"CariKod\":\"C1\"}," + Lines + "}")["IsSuccessful"]);
            }
        }

        [Fact]
        public void PurchaseOrder_BecomesDispatch_AndDispatchBecomesInvoice_Once()
        {
            using (RestSession s = Open())
            {
                // A purchase order numbered S1 (a document number, not the stock code) for T1.
                NewDocument(s, "ftASip", "S1", "T1");
                Assert.Equal(1, (int)s.Call("GET", "ItemSlips", "\"ftASip\"")["TotalCount"]);
                // The order's lines are copied into dispatch I1, which records the order as its
                // source document.
                JObject irs = Ok(s.Call("POST", "ItemSlips/SiparisToIrsFat",
                    "{\"DocumentType\":\"ftASip\",\"DocumentNumber\":\"S1\",\"CustomerCode\":\"T1\",\"ItemSlip\":{\"FaturaTip\":\"ftAIrs\",\"FatUst\":{\"FATIRS_NO\":\"I1\"}}}"));
                Assert.Equal("S1", (string)irs["Data"]["FatUst"]["KAYNAK_BELGE_NO"]);
                Assert.Equal(2, irs["Data"]["Kalems"].Count());
                const string toInvoice = "{\"DocumentType\":\"ftAIrs\",\"DocumentNumber\":\"I1\",\"CustomerCode\":\"T1\",\"ItemSlip\":{\"FaturaTip\":\"ftAFat\",\"FatUst\":{\"FATIRS_NO\":\"AF1\"}}}";
                JObject fat = Ok(s.Call("POST", "ItemSlips/IrsToFat", toInvoice));
                // Purchase prices apply: S1 2 × 8 = 16 plus S2 5.5 gives 21.5, VAT 3.2 + 0.55 =
                // 3.75, total 25.25.
                Assert.Equal(25.25, (double)fat["Data"]["FatUst"]["GENELTOPLAM"], 2);
                // The dispatch records the invoice made from it as its target.
                Assert.Equal("AF1", (string)Ok(s.Call("GET", "ItemSlips/ftAIrs;I1;T1"))["Data"]["FatUst"]["HEDEF_BELGE_NO"]);
                // A dispatch that is already invoiced cannot be invoiced again; once AF1 is
                // deleted, the conversion to AF2 goes through.
                Assert.False((bool)s.Call("POST", "ItemSlips/IrsToFat", toInvoice.Replace("AF1", "AF2"))["IsSuccessful"]);
                Ok(s.Call("DELETE", "ItemSlips/ftAFat;AF1;T1"));
                Ok(s.Call("POST", "ItemSlips/IrsToFat", toInvoice.Replace("AF1", "AF2")));
            }
        }

        [Fact]
        public void ContractsOpenPrice_IsTheContractLessItsOrders()
        {
            using (RestSession s = Open())
            {
                // Contract 5 for T1, worth 100, is written straight into the table.
                s.Execute("INSERT INTO TBLBAGLANTI (BAGLANTI_NO, CARI_KOD, TUTAR) VALUES (5, 'T1', 100)");
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftASip\",\"FatUst\":{\"FATIRS_NO\":\"S1\",\"CariKod\":\"T1\",\"BAGLANTI_NO\":5}," + Lines + "}"));
                // The open amount is 100 less the order linked to contract 5, which is 25.25 at
                // purchase prices: 74.75.
                Assert.Equal(74.75, (double)Ok(s.Call("POST", "ItemSlips/ContractsOpenPrice", "5"))["Data"], 2);
                // Asking for a contract that does not exist gives a query error.
                Assert.Equal("QUERY_ERROR", (string)s.Call("POST", "ItemSlips/ContractsOpenPrice", "6")["ErrorCode"]);
            }
        }

        [Fact]
        public void BatchInvoicing_InvoicesOpenDispatchesPerCustomer()
        {
            using (RestSession s = Open())
            {
                // Three open sales dispatches: two for C1 and one for C2.
                NewDocument(s, "ftSIrs", "I1", "C1");
                NewDocument(s, "ftSIrs", "I2", "C1");
                NewDocument(s, "ftSIrs", "I3", "C2");
                // Batch invoicing for C1 alone yields one invoice in series T that gathers both of
                // C1's dispatches.
                JObject res = Ok(s.Call("POST", "BatchInvoicing", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"T\",\"CariKod\":\"C1\"}"));
                Assert.Equal(new[] { "T00000000000001" }, res["Data"]["Faturalasanlar"].Select(x => (string)x));
                JObject fat = Ok(s.Call("GET", "ItemSlips/ftSFat;T00000000000001;C1"));
                // Two dispatches of two lines each make 4 lines, and 2 × 30.05 = 60.1.
                Assert.Equal(4, fat["Data"]["Kalems"].Count());
                Assert.Equal(60.1, (double)fat["Data"]["FatUst"]["GENELTOPLAM"], 2);
                // Invoiced dispatches are no longer open, so a second run invoices none.
                Assert.Equal(0, (int)Ok(s.Call("POST", "BatchInvoicing", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"T\",\"CariKod\":\"C1\"}"))["Data"]["FaturaAdedi"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("GET", "BatchInvoicing")["ErrorCode"]);
            }
        }

        [Fact]
        public void DynamicWarehouseSlip_PlacesDocumentLinesInCells()
        {
            using (RestSession s = Open())
            {
                NewDocument(s, "ftAFat", "F1", "T1");
                // The cells place S1 as 1.5 in H1 and 0.5 in H2, which adds up to the 2 on the
                // invoice; ZZ is not on the invoice.
                string body = "{\"HareketTipi\":\"dhGiris\",\"BelgeTipi\":\"dbAlisFaturasi\",\"BelgeNo\":\"F1\",\"CariKod\":\"T1\",\"Harekets\":[{\"HucreHareketKalems\":["
                    + "{\"StokKodu\":\"S1\",\"HucreKodu\":\"H1\",\"Miktar\":1.5},{\"StokKodu\":\"S1\",\"HucreKodu\":\"H2\",\"Miktar\":0.5},{\"StokKodu\":\"ZZ\",\"HucreKodu\":\"H3\",\"Miktar\":1}]}]}";
                JObject res = Ok(s.Call("POST", "DynamicWarehsSlips", body));
                JArray lines = (JArray)res["Data"]["Harekets"];
                // Two entries come back: the first holds H1 and H2, the second has no cells, and
                // ZZ's cell appears in neither.
                Assert.Equal(2, lines.Count);
                Assert.Equal(new[] { "H1", "H2" }, lines[0]["HucreHareketKalems"].Select(x => (string)x["HucreKodu"]));
                Assert.Empty(lines[1]["HucreHareketKalems"]);
                // Posting again with H1 raised to 2.5, which puts 3 of S1 in cells against the 2
                // on the invoice, fails.
                Assert.Equal("GeneralSql", (string)s.Call("POST", "DynamicWarehsSlips", body.Replace("1.5", "2.5"))["ErrorCode"]);
            }
        }

        [Fact]
        public void EDocument_IsRecordedOncePerNumber()
        {
            using (RestSession s = Open())
            {
                // ETTN is 36 characters long, the length of a GUID in its hyphenated string form,
                // and the recording user comes back as ADMIN.
                JObject res = Ok(s.Call("POST", "EDocument", "{\"Tip\":\"ebEFatura\",\"BelgeNo\":\"EFA2026000000001\",\"CariKod\":\"C1\"}"));
                Assert.Equal(36, ((string)res["Data"]["ETTN"]).Length);
                Assert.Equal("ADMIN", (string)res["Data"]["KAYITYAPANKUL"]);
                // The same BelgeNo a second time is refused, and so is a body holding only a
                // BelgeNo.
                Assert.Equal("GeneralSql", (string)s.Call("POST", "EDocument", "{\"Tip\":\"ebEFatura\",\"BelgeNo\":\"EFA2026000000001\"}")["ErrorCode"]);
                Assert.Equal("GeneralSql", (string)s.Call("POST", "EDocument", "{\"BelgeNo\":\"X\"}")["ErrorCode"]);
            }
        }
    }
}
