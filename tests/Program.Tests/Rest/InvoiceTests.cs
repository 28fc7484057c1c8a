using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    /// <summary>Documents (ItemSlips), batch invoicing, dynamic warehouse slips and e-documents through the host's dispatch.</summary>
    public class InvoiceTests
    {
        private const string Lines = "\"Kalems\":[{\"StokKodu\":\"S1\",\"STra_GCMIK\":2,\"STra_BF\":10,\"STra_KDV\":20},"
            + "{\"StokKodu\":\"S2\",\"STra_GCMIK\":1,\"STra_BF\":5.5,\"STra_KDV\":10,\"SeriTakibi\":\"E\",\"KalemSeri\":[{\"Seri1\":\"X1\",\"Miktar\":1}],\"SatirBaziAciks\":[\"bir\",\"iki\"]}]";

        private static JObject Ok(JObject res)
        {
            Assert.True((bool)res["IsSuccessful"], (string)res["ErrorDesc"]);
            return res;
        }

        private static JObject NewDocument(RestSession s, string type, string number, string cari)
        {
            string no = number == null ? "\"Seri\":\"A\"," : "";
            string header = number == null ? "" : $"\"FATIRS_NO\":\"{number}\",";
            return Ok(s.Call("POST", "ItemSlips", $"{{\"FaturaTip\":\"{type}\",{no}\"FatUst\":{{{header}\"CariKod\":\"{cari}\",\"Tarih\":\"2026-01-05\"}},{Lines}}}"));
        }

        [Fact]
        public void SalesInvoice_IsNumberedSavedListedAndRead()
        {
            using (var s = new RestSession())
            {
                JObject created = NewDocument(s, "ftSFat", null, "C1");
                Assert.Equal("A00000000000001", (string)created["Data"]["FatUst"]["FATIRS_NO"]);
                Assert.Equal(30.05, (double)created["Data"]["FatUst"]["GENELTOPLAM"], 2);
                JArray kalems = (JArray)created["Data"]["Kalems"];
                Assert.Equal("X1", (string)kalems[1]["KalemSeri"][0]["Seri1"]);
                Assert.Equal(new[] { "bir", "iki" }, kalems[1]["SatirBaziAciks"].Select(x => (string)x));
                Assert.Equal("A00000000000002", (string)NewDocument(s, "ftSFat", null, "C2")["Data"]["FatUst"]["FATIRS_NO"]);

                JObject list = Ok(s.Call("GET", "ItemSlips", "\"ftSFat\"", "limit=1"));
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal(2, list["Data"][0]["Kalems"].Count());
                Assert.Equal(0, (int)Ok(s.Call("GET", "ItemSlips", "\"ftAFat\""))["TotalCount"]);

                JObject read = Ok(s.Call("GET", "ItemSlips/ftSFat;A00000000000001;C1"));
                Assert.Equal("S2", (string)read["Data"]["Kalems"][1]["StokKodu"]);
                Assert.False((bool)s.Call("GET", "ItemSlips/ftSFat;A00000000000009;C1")["IsSuccessful"]);
            }
        }

        [Fact]
        public void Calculate_GivesTotalsWithoutSaving()
        {
            using (var s = new RestSession())
            {
                JObject calc = Ok(s.Call("POST", "ItemSlips/Calculate", $"{{\"FaturaTip\":\"ftSFat\",\"FatUst\":{{\"CariKod\":\"C1\"}},{Lines}}}"));
                Assert.Equal(25.5, (double)calc["Data"]["FatUst"]["BRUTTUTAR"], 2);
                Assert.Equal(4.55, (double)calc["Data"]["FatUst"]["KDV"], 2);
                Assert.Equal(20.0, (double)calc["Data"]["Kalems"][0]["STra_TUTAR"], 2);
                Assert.Equal(0, (double)calc["Data"]["YedekKalems"][0]["STra_TUTAR"]);
                Assert.Equal(0, (int)s.Call("GET", "ItemSlips", "\"ftSFat\"")["TotalCount"]);
            }
        }

        [Fact]
        public void Invoice_GivesHtmlAndPrintOutput_AndNumbers()
        {
            using (var s = new RestSession())
            {
                NewDocument(s, "ftSFat", "F1", "C1");
                const string key = "\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F1\",\"CustomerCode\":\"C1\"";
                string html = (string)Ok(s.Call("POST", "ItemSlips/GetHtmlItemSlips", "{" + key + ",\"Code\":\"D1\"}"))["Data"];
                Assert.Contains("<td>S2</td>", html);
                string print = (string)Ok(s.Call("POST", "ItemSlips/Printing", "{" + key + ",\"DesignNumber\":3}"))["Data"];
                Assert.Contains("Genel toplam: 30.05", Encoding.UTF8.GetString(Convert.FromBase64String(print)));
                Assert.Equal("F2", (string)Ok(s.Call("POST", "ItemSlips/IncrementNumber", "{" + key + ",\"Code\":\"F1\"}"))["Data"]);
                Assert.Equal("B00000000000001", (string)Ok(s.Call("POST", "ItemSlips/NewNumber", "{" + key + ",\"Code\":\"B\"}"))["Data"]);
                Assert.StartsWith("EFA" + DateTime.Now.Year, (string)Ok(s.Call("POST", "ItemSlips/NewEItemSlipsNumber", "{" + key + ",\"Code\":\"EFA\"}"))["Data"]);
                Ok(s.Call("POST", "ItemSlips/SendEMailDesign", "{" + key + ",\"Code\":\"2\"}"));
                Assert.Equal("QUERY_ERROR", (string)s.Call("POST", "ItemSlips/SendEMailDesign", "{" + key + ",\"Code\":\"x\"}")["ErrorCode"]);
            }
        }

        [Fact]
        public void Invoice_NumberAndCodeChange_ThenDelete()
        {
            using (var s = new RestSession())
            {
                NewDocument(s, "ftSFat", "F1", "C1");
                NewDocument(s, "ftSFat", "F2", "C1");
                Ok(s.Call("POST", "ItemSlips/ChangeNumber", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F1\",\"CustomerCode\":\"C1\",\"NewDocumentNumber\":\"F9\"}"));
                Assert.Equal("X1", (string)Ok(s.Call("GET", "ItemSlips/ftSFat;F9;C1"))["Data"]["Kalems"][1]["KalemSeri"][0]["Seri1"]);
                Assert.False((bool)s.Call("POST", "ItemSlips/ChangeNumber", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F9\",\"CustomerCode\":\"C1\",\"NewDocumentNumber\":\"F2\"}")["IsSuccessful"]);
                Ok(s.Call("POST", "ItemSlips/ChangeCode", "{\"DocumentType\":\"ftSFat\",\"DocumentNumber\":\"F9\",\"CustomerCode\":\"C1\",\"NewCustomerCode\":\"C7\"}"));
                Ok(s.Call("DELETE", "ItemSlips/ftSFat;F9;C7"));
                Assert.False((bool)s.Call("GET", "ItemSlips/ftSFat;F9;C7")["IsSuccessful"]);
                Assert.Equal(1, (int)s.Call("GET", "ItemSlips", "\"ftSFat\"")["TotalCount"]);
                Assert.Equal("UNSUPPORTED_METHOD", (string)s.Call("PUT", "ItemSlips/ftSFat;F2;C1", "{}")["ErrorCode"]);
                Assert.False((bool)s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftSFat\",\"FatUst\":{\"FATIRS_NO\":\"F2\",\"CariKod\":\"C1\"}," + Lines + "}")["IsSuccessful"]);
            }
        }

        [Fact]
        public void PurchaseOrder_BecomesDispatch_AndDispatchBecomesInvoice_Once()
        {
            using (var s = new RestSession())
            {
                NewDocument(s, "ftASip", "S1", "T1");
                Assert.Equal(1, (int)s.Call("GET", "ItemSlips", "\"ftASip\"")["TotalCount"]);
                JObject irs = Ok(s.Call("POST", "ItemSlips/SiparisToIrsFat",
                    "{\"DocumentType\":\"ftASip\",\"DocumentNumber\":\"S1\",\"CustomerCode\":\"T1\",\"ItemSlip\":{\"FaturaTip\":\"ftAIrs\",\"FatUst\":{\"FATIRS_NO\":\"I1\"}}}"));
                Assert.Equal("S1", (string)irs["Data"]["FatUst"]["KAYNAK_BELGE_NO"]);
                Assert.Equal(2, irs["Data"]["Kalems"].Count());
                const string toInvoice = "{\"DocumentType\":\"ftAIrs\",\"DocumentNumber\":\"I1\",\"CustomerCode\":\"T1\",\"ItemSlip\":{\"FaturaTip\":\"ftAFat\",\"FatUst\":{\"FATIRS_NO\":\"AF1\"}}}";
                JObject fat = Ok(s.Call("POST", "ItemSlips/IrsToFat", toInvoice));
                Assert.Equal(30.05, (double)fat["Data"]["FatUst"]["GENELTOPLAM"], 2);
                Assert.Equal("AF1", (string)Ok(s.Call("GET", "ItemSlips/ftAIrs;I1;T1"))["Data"]["FatUst"]["HEDEF_BELGE_NO"]);
                Assert.False((bool)s.Call("POST", "ItemSlips/IrsToFat", toInvoice.Replace("AF1", "AF2"))["IsSuccessful"]);
            }
        }

        [Fact]
        public void ContractsOpenPrice_IsTheContractLessItsOrders()
        {
            using (var s = new RestSession())
            {
                Ok(s.Call("POST", "Query/PostNetRS", "{\"TSql\":\"INSERT INTO TBLBAGLANTI (BAGLANTI_NO, CARI_KOD, TUTAR) VALUES (5, 'T1', 100)\"}"));
                Ok(s.Call("POST", "ItemSlips", "{\"FaturaTip\":\"ftASip\",\"FatUst\":{\"FATIRS_NO\":\"S1\",\"CariKod\":\"T1\",\"BAGLANTI_NO\":5}," + Lines + "}"));
                Assert.Equal(69.95, (double)Ok(s.Call("POST", "ItemSlips/ContractsOpenPrice", "5"))["Data"], 2);
                Assert.Equal("QUERY_ERROR", (string)s.Call("POST", "ItemSlips/ContractsOpenPrice", "6")["ErrorCode"]);
            }
        }

        [Fact]
        public void BatchInvoicing_InvoicesOpenDispatchesPerCustomer()
        {
            using (var s = new RestSession())
            {
                NewDocument(s, "ftSIrs", "I1", "C1");
                NewDocument(s, "ftSIrs", "I2", "C1");
                NewDocument(s, "ftSIrs", "I3", "C2");
                JObject res = Ok(s.Call("POST", "BatchInvoicing", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"T\",\"CariKod\":\"C1\"}"));
                Assert.Equal(new[] { "T00000000000001" }, res["Data"]["Faturalasanlar"].Select(x => (string)x));
                JObject fat = Ok(s.Call("GET", "ItemSlips/ftSFat;T00000000000001;C1"));
                Assert.Equal(4, fat["Data"]["Kalems"].Count());
                Assert.Equal(60.1, (double)fat["Data"]["FatUst"]["GENELTOPLAM"], 2);
                Assert.Equal(0, (int)Ok(s.Call("POST", "BatchInvoicing", "{\"FaturaTip\":\"ftSFat\",\"Seri\":\"T\",\"CariKod\":\"C1\"}"))["Data"]["FaturaAdedi"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("GET", "BatchInvoicing")["ErrorCode"]);
            }
        }

        [Fact]
        public void DynamicWarehouseSlip_PlacesDocumentLinesInCells()
        {
            using (var s = new RestSession())
            {
                NewDocument(s, "ftAFat", "F1", "T1");
                string body = "{\"HareketTipi\":\"dhGiris\",\"BelgeTipi\":\"dbAlisFaturasi\",\"BelgeNo\":\"F1\",\"CariKod\":\"T1\",\"Harekets\":[{\"HucreHareketKalems\":["
                    + "{\"StokKodu\":\"S1\",\"HucreKodu\":\"H1\",\"Miktar\":1.5},{\"StokKodu\":\"S1\",\"HucreKodu\":\"H2\",\"Miktar\":0.5},{\"StokKodu\":\"ZZ\",\"HucreKodu\":\"H3\",\"Miktar\":1}]}]}";
                JObject res = Ok(s.Call("POST", "DynamicWarehsSlips", body));
                JArray lines = (JArray)res["Data"]["Harekets"];
                Assert.Equal(2, lines.Count);
                Assert.Equal(new[] { "H1", "H2" }, lines[0]["HucreHareketKalems"].Select(x => (string)x["HucreKodu"]));
                Assert.Empty(lines[1]["HucreHareketKalems"]);
                Assert.Equal("GeneralSql", (string)s.Call("POST", "DynamicWarehsSlips", body.Replace("1.5", "2.5"))["ErrorCode"]);
            }
        }

        [Fact]
        public void EDocument_IsRecordedOncePerNumber()
        {
            using (var s = new RestSession())
            {
                JObject res = Ok(s.Call("POST", "EDocument", "{\"Tip\":\"ebEFatura\",\"BelgeNo\":\"EFA2026000000001\",\"CariKod\":\"C1\"}"));
                Assert.Equal(36, ((string)res["Data"]["ETTN"]).Length);
                Assert.Equal("NETSIS", (string)res["Data"]["KAYITYAPANKUL"]);
                Assert.Equal("GeneralSql", (string)s.Call("POST", "EDocument", "{\"Tip\":\"ebEFatura\",\"BelgeNo\":\"EFA2026000000001\"}")["ErrorCode"]);
                Assert.Equal("GeneralSql", (string)s.Call("POST", "EDocument", "{\"BelgeNo\":\"X\"}")["ErrorCode"]);
            }
        }
    }
}
