using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    /// <summary>Master data and movements (CariBll, StokBll, MuPlanBll, DovizBll, KurBll, CariHareketBll, StokHareketBll) through the host's dispatch.</summary>
    public class MasterTests
    {
        [Fact]
        public void Accounts_AreCreatedSharedListedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject shared = s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C1\",\"CARI_ISIM\":\"Birinci\",\"ISLETME_KODU\":2},"
                    + "\"CariEkBilgi\":{\"KULL1S\":\"ek\"},\"SubelerdeOrtak\":true,\"IsletmelerdeOrtak\":true}");
                Assert.True((bool)shared["IsSuccessful"], (string)shared["ErrorDesc"]);
                Assert.Equal(-1, (int)shared["Data"]["CariTemelBilgi"]["Sube_Kodu"]);
                Assert.True((bool)s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C2\",\"CARI_ISIM\":\"İkinci\",\"ISLETME_KODU\":2},\"SubelerdeOrtak\":true,\"IsletmelerdeOrtak\":false}")["IsSuccessful"]);

                JObject list = s.Call("GET", "ARPs");
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal("ek", (string)list["Data"][0]["CariEkBilgi"]["KULL1S"]);
                Assert.True((bool)list["Data"][0]["IsletmelerdeOrtak"]);
                Assert.False((bool)list["Data"][1]["IsletmelerdeOrtak"]);
                Assert.True((bool)list["Data"][1]["SubelerdeOrtak"]);
                JObject prim = s.Call("POST", "ARPs/GetARPsPrimInfo", query: "q=CARI_ISIM LIKE 'İk%'");
                Assert.Equal("C2", (string)prim["Data"].Single()["CARI_KOD"]);
                Assert.Null(prim["Data"][0]["KULL1S"]);

                JObject updated = s.Call("PUT", "ARPs/C1", "{\"CariTemelBilgi\":{\"CARI_TEL\":\"555\"},\"CariEkBilgi\":{\"KULL2S\":\"yeni\"}}");
                Assert.True((bool)updated["IsSuccessful"], (string)updated["ErrorDesc"]);
                JObject read = s.Call("GET", "ARPs/C1");
                Assert.Equal("555", (string)read["Data"]["CariTemelBilgi"]["CARI_TEL"]);
                Assert.Equal("Birinci", (string)read["Data"]["CariTemelBilgi"]["CARI_ISIM"]);
                Assert.Equal("ek", (string)read["Data"]["CariEkBilgi"]["KULL1S"]);
                Assert.Equal("yeni", (string)read["Data"]["CariEkBilgi"]["KULL2S"]);

                Assert.True((bool)s.Call("DELETE", "ARPs/C1")["IsSuccessful"]);
                Assert.Null(s.Call("GET", "ARPs/C1")["Data"]);
                Assert.Equal("C2", (string)s.Call("POST", "Query", "{\"TSql\":\"SELECT CARI_KOD FROM TBLCASABITEK\"}")["Data"].Single()["CARI_KOD"]);
                Assert.Equal("NotInserted", (string)s.Call("DELETE", "ARPs/C1")["ErrorCode"]);
            }
        }

        [Fact]
        public void Items_AreCreatedListedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject created = s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S1\",\"STOK_ADI\":\"Vida\",\"SATIS_FIAT1\":2.5},\"StokEkBilgi\":{\"KULL1S\":\"ek\"}}");
                Assert.True((bool)created["IsSuccessful"], (string)created["ErrorDesc"]);
                Assert.Equal("NETSIS", (string)created["Data"]["StokTemelBilgi"]["KAYITYAPANKUL"]);
                Assert.Equal("S1", (string)created["Data"]["StokEkBilgi"]["Stok_Kodu"]);
                s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S2\",\"STOK_ADI\":\"Somun\"}}");

                JObject list = s.Call("GET", "Items", query: "sort=STOK_ADI");
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal("S2", (string)list["Data"][0]["StokTemelBilgi"]["Stok_Kodu"]);
                Assert.Equal("ek", (string)list["Data"][1]["StokEkBilgi"]["KULL1S"]);
                Assert.Equal(2, s.Call("POST", "Items/GetItemPrimInfo")["Data"].Count());

                s.Call("PUT", "Items/S1", "{\"StokTemelBilgi\":{\"SATIS_FIAT1\":3.0}}");
                JObject read = s.Call("GET", "Items/S1");
                Assert.Equal(3.0, (double)read["Data"]["StokTemelBilgi"]["SATIS_FIAT1"]);
                Assert.Equal("Vida", (string)read["Data"]["StokTemelBilgi"]["STOK_ADI"]);
                Assert.Equal("ek", (string)read["Data"]["StokEkBilgi"]["KULL1S"]);

                Assert.True((bool)s.Call("DELETE", "Items/S1")["IsSuccessful"]);
                Assert.Equal(1, (int)s.Call("GET", "Items")["TotalCount"]);
            }
        }

        [Fact]
        public void Patch_GivesEachClassItsOwnErrorCode()
        {
            using (var s = new RestSession())
            {
                Assert.Equal("NotPatched", (string)s.Call("PATCH", "ARPs/C1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "Items/S1", "{}")["ErrorCode"]);
            }
        }
    }
}
