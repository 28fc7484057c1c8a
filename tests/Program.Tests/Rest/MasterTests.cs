/*
 * Covers master records and movements through the dispatch: accounts (ARPs), items (Items), ledger
 * accounts (GLAccounts), currencies (ForExs), exchange rates (ExRates), and account and item
 * movements (ARPTransactions, ItemTransactions). Each test uses a fresh RestSession and runs a
 * lifecycle in order, from create through list, read and partial PUT to delete, so every step
 * depends on the state the earlier steps left. Besides confirming that records round-trip, the
 * tests pin down behaviour the envelope shows: a PUT keeps the fields it did not send, listings
 * differ in whether they include extension blocks, new numbers come from a counter, and a missing
 * record or refused verb gives a class-specific ErrorCode, a null Data or an HTTP 500.
 */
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
                // SubelerdeOrtak true makes the saved account come back with Sube_Kodu -1, even
                // though the request sends ISLETME_KODU 2 and no Sube_Kodu.
                JObject shared = s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C1\",\"CARI_ISIM\":\"Birinci\",\"ISLETME_KODU\":2},"
                    + "\"CariEkBilgi\":{\"KULL1S\":\"ek\"},\"SubelerdeOrtak\":true,\"IsletmelerdeOrtak\":true}");
                Assert.True((bool)shared["IsSuccessful"], (string)shared["ErrorDesc"]);
                Assert.Equal(-1, (int)shared["Data"]["CariTemelBilgi"]["Sube_Kodu"]);
                Assert.True((bool)s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C2\",\"CARI_ISIM\":\"İkinci\",\"ISLETME_KODU\":2},\"SubelerdeOrtak\":true,\"IsletmelerdeOrtak\":false}")["IsSuccessful"]);

                // The list keeps insertion order: C1 at index 0 and C2 at index 1. The second
                // account sent IsletmelerdeOrtak false, and the list reports that flag for each
                // account as it was posted.
                JObject list = s.Call("GET", "ARPs");
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal("ek", (string)list["Data"][0]["CariEkBilgi"]["KULL1S"]);
                Assert.True((bool)list["Data"][0]["IsletmelerdeOrtak"]);
                Assert.False((bool)list["Data"][1]["IsletmelerdeOrtak"]);
                Assert.True((bool)list["Data"][1]["SubelerdeOrtak"]);
                // The filter travels in the query string as q=, not in the body. LIKE 'İk%'
                // matches only C2's name, and the prim-info rows carry no KULL1S, so extension
                // fields are not part of that listing.
                JObject prim = s.Call("POST", "ARPs/GetARPsPrimInfo", query: "q=CARI_ISIM LIKE 'İk%'");
                Assert.Equal("C2", (string)prim["Data"].Single()["CARI_KOD"]);
                Assert.Null(prim["Data"][0]["KULL1S"]);

                // The PUT sends one basic field and one extension field. The read below shows that
                // unsent fields such as CARI_ISIM and KULL1S keep their stored values rather than
                // being cleared.
                JObject updated = s.Call("PUT", "ARPs/C1", "{\"CariTemelBilgi\":{\"CARI_TEL\":\"555\"},\"CariEkBilgi\":{\"KULL2S\":\"yeni\"}}");
                Assert.True((bool)updated["IsSuccessful"], (string)updated["ErrorDesc"]);
                JObject read = s.Call("GET", "ARPs/C1");
                Assert.Equal("555", (string)read["Data"]["CariTemelBilgi"]["CARI_TEL"]);
                Assert.Equal("Birinci", (string)read["Data"]["CariTemelBilgi"]["CARI_ISIM"]);
                Assert.Equal("ek", (string)read["Data"]["CariEkBilgi"]["KULL1S"]);
                Assert.Equal("yeni", (string)read["Data"]["CariEkBilgi"]["KULL2S"]);

                Assert.True((bool)s.Call("DELETE", "ARPs/C1")["IsSuccessful"]);
                // Reading a deleted account is not an error here: the envelope comes back with
                // Data null.
                Assert.Null(s.Call("GET", "ARPs/C1")["Data"]);
                // A raw TSql Query on the extension table returns only C2, so deleting C1 removed
                // its extension row as well.
                Assert.Equal("C2", (string)s.Call("POST", "Query", "{\"TSql\":\"SELECT CARI_KOD FROM TBLCASABITEK\"}")["Data"].Single()["CARI_KOD"]);
                // A second delete of the same code answers NotInserted.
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
                // KAYITYAPANKUL is filled with ADMIN on create, and the extension block receives
                // the main record's Stok_Kodu although the request never sent it there.
                Assert.Equal("ADMIN", (string)created["Data"]["StokTemelBilgi"]["KAYITYAPANKUL"]);
                Assert.Equal("S1", (string)created["Data"]["StokEkBilgi"]["Stok_Kodu"]);
                s.Call("POST", "Items", "{\"StokTemelBilgi\":{\"Stok_Kodu\":\"S2\",\"STOK_ADI\":\"Somun\"}}");

                // sort=STOK_ADI orders by name: "Somun" sorts before "Vida", so S2 comes first and
                // S1, which has the extension, is at index 1.
                JObject list = s.Call("GET", "Items", query: "sort=STOK_ADI");
                Assert.Equal(2, (int)list["TotalCount"]);
                Assert.Equal("S2", (string)list["Data"][0]["StokTemelBilgi"]["Stok_Kodu"]);
                Assert.Equal("ek", (string)list["Data"][1]["StokEkBilgi"]["KULL1S"]);
                // GetItemPrimInfo is posted with no body and still returns both items.
                Assert.Equal(2, s.Call("POST", "Items/GetItemPrimInfo")["Data"].Count());

                // Only SATIS_FIAT1 changes from 2.5 to 3.0; the name and the extension field
                // survive, as the next reads check.
                s.Call("PUT", "Items/S1", "{\"StokTemelBilgi\":{\"SATIS_FIAT1\":3.0}}");
                JObject read = s.Call("GET", "Items/S1");
                Assert.Equal(3.0, (double)read["Data"]["StokTemelBilgi"]["SATIS_FIAT1"]);
                Assert.Equal("Vida", (string)read["Data"]["StokTemelBilgi"]["STOK_ADI"]);
                Assert.Equal("ek", (string)read["Data"]["StokEkBilgi"]["KULL1S"]);

                Assert.True((bool)s.Call("DELETE", "Items/S1")["IsSuccessful"]);
                // After S1 is deleted, one item remains.
                Assert.Equal(1, (int)s.Call("GET", "Items")["TotalCount"]);
            }
        }

        [Fact]
        public void AccountRisk_SumsTheAccountsMovements_AndItsGroupsWhenAsked()
        {
            using (var s = new RestSession())
            {
                // Both accounts share GRUP_KODU G, which the grouped risk query below relies on.
                s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C1\",\"GRUP_KODU\":\"G\"}}");
                s.Call("POST", "ARPs", "{\"CariTemelBilgi\":{\"CARI_KOD\":\"C2\",\"GRUP_KODU\":\"G\"}}");
                // C1 has a BORC of 100 on Jan 2 (document F/A1) and an ALACAK of 30 on Jan 5. C2
                // has a BORC of 50 on Jan 2.
                s.Call("POST", "ARPTransactions", "{\"CARI_KOD\":\"C1\",\"TARIH\":\"2024-01-02\",\"BELGE_TIPI\":\"F\",\"BELGE_NO\":\"A1\",\"BORC\":100.0}");
                s.Call("POST", "ARPTransactions", "{\"CARI_KOD\":\"C1\",\"TARIH\":\"2024-01-05\",\"BELGE_NO\":\"T1\",\"BORC\":0.0,\"ALACAK\":30.0}");
                s.Call("POST", "ARPTransactions", "{\"CARI_KOD\":\"C2\",\"TARIH\":\"2024-01-02\",\"BORC\":50.0,\"ALACAK\":0.0}");

                // With crtBakiye up to Jan 31, the expected 70 is C1's BORC 100 less its ALACAK
                // 30. Up to Jan 2 only the 100 falls inside the range.
                JObject risk = s.Call("POST", "ARPs/GetARPsRisk", "{\"CariKodu\":\"C1\",\"Tarih\":\"2024-01-31\",\"RiskTipi\":\"crtBakiye\"}");
                Assert.True((bool)risk["IsSuccessful"], (string)risk["ErrorDesc"]);
                Assert.Equal(70.0, (double)risk["Data"]);
                Assert.Equal(100.0, (double)s.Call("POST", "ARPs/GetARPsRisk", "{\"CariKodu\":\"C1\",\"Tarih\":\"2024-01-02\"}")["Data"]);
                // Naming document F/A1 gives -30, which equals the 70 balance with that document's
                // 100 left out. OrtakGruplarKumule adds C2's 50 from group G for 120, and crtBorc
                // counts only the BORC 100.
                Assert.Equal(-30.0, (double)s.Call("POST", "ARPs/GetARPsRisk", "{\"CariKodu\":\"C1\",\"Tarih\":\"2024-01-31\",\"BelgeTipi\":\"F\",\"BelgeNo\":\"A1\"}")["Data"]);
                Assert.Equal(120.0, (double)s.Call("POST", "ARPs/GetARPsRisk", "{\"CariKodu\":\"C1\",\"Tarih\":\"2024-01-31\",\"OrtakGruplarKumule\":true}")["Data"]);
                Assert.Equal(100.0, (double)s.Call("POST", "ARPs/GetARPsRisk", "{\"CariKodu\":\"C1\",\"Tarih\":\"2024-01-31\",\"RiskTipi\":\"crtBorc\"}")["Data"]);
            }
        }

        [Fact]
        public void GLAccounts_AreCreatedListedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                JObject created = s.Call("POST", "GLAccounts", "{\"MuPlanTemelBilgi\":{\"Hesap_Kodu\":\"100\",\"HS_ADI\":\"Kasa\"},\"MuPlanEkBilgi\":{\"KULL1S\":\"ek\"}}");
                Assert.True((bool)created["IsSuccessful"], (string)created["ErrorDesc"]);
                // The extension block is given the main record's Hesap_Kodu on create.
                Assert.Equal("100", (string)created["Data"]["MuPlanEkBilgi"]["Hesap_Kodu"]);
                s.Call("POST", "GLAccounts", "{\"MuPlanTemelBilgi\":{\"Hesap_Kodu\":\"102\",\"HS_ADI\":\"Bankalar\"}}");

                JObject list = s.Call("GET", "GLAccounts");
                Assert.Equal(2, (int)list["TotalCount"]);
                // Unlike the account list, a plain GLAccounts list leaves MuPlanEkBilgi out.
                // expand=full brings it back.
                Assert.Null(list["Data"][0]["MuPlanEkBilgi"]);
                Assert.Equal("ek", (string)s.Call("GET", "GLAccounts", query: "expand=full")["Data"][0]["MuPlanEkBilgi"]["KULL1S"]);

                s.Call("PUT", "GLAccounts/100", "{\"MuPlanTemelBilgi\":{\"HS_ADI\":\"Kasa TL\"}}");
                JObject read = s.Call("GET", "GLAccounts/100");
                Assert.Equal("Kasa TL", (string)read["Data"]["MuPlanTemelBilgi"]["HS_ADI"]);
                Assert.Equal("ek", (string)read["Data"]["MuPlanEkBilgi"]["KULL1S"]);

                Assert.True((bool)s.Call("DELETE", "GLAccounts/100")["IsSuccessful"]);
                // After the delete, a read reports IsSuccessful false rather than a null Data, and
                // a repeated delete fails as well.
                Assert.False((bool)s.Call("GET", "GLAccounts/100")["IsSuccessful"]);
                Assert.False((bool)s.Call("DELETE", "GLAccounts/100")["IsSuccessful"]);
            }
        }

        [Fact]
        public void Currencies_AreNumberedListedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                // Currencies are numbered by SIRA from a counter, 1 then 2, and later calls
                // address them by that number.
                Assert.Equal(1, (int)s.Call("POST", "ForExs", "{\"ISIM\":\"USD\"}")["Data"]["SIRA"]);
                Assert.Equal(2, (int)s.Call("POST", "ForExs", "{\"ISIM\":\"EUR\"}")["Data"]["SIRA"]);
                Assert.Equal(2, (int)s.Call("GET", "ForExs")["TotalCount"]);
                // A partial PUT sets ACIKLAMA and keeps ISIM "EUR".
                s.Call("PUT", "ForExs/2", "{\"ACIKLAMA\":\"Avro\"}");
                JObject read = s.Call("GET", "ForExs/2");
                Assert.Equal("Avro", (string)read["Data"]["ACIKLAMA"]);
                Assert.Equal("EUR", (string)read["Data"]["ISIM"]);
                Assert.True((bool)s.Call("DELETE", "ForExs/2")["IsSuccessful"]);
                Assert.Null(s.Call("GET", "ForExs/2")["Data"]);
                // A non-numeric key "x" on DELETE answers E102.
                Assert.Equal("E102", (string)s.Call("DELETE", "ForExs/x")["ErrorCode"]);
            }
        }

        [Fact]
        public void ExchangeRates_AreKeptByDateAndCurrency_AndRefreshedForADate()
        {
            using (var s = new RestSession())
            {
                s.Call("POST", "ForExs", "{\"ISIM\":\"USD\"}");
                // A rate record is keyed by TARIH and the currency's SIRA, and the path key joins
                // them as "2024-01-02;1".
                JObject created = s.Call("POST", "ExRates", "{\"TARIH\":\"2024-01-02\",\"SIRA\":1,\"DOV_ALIS\":30.1,\"DOV_SATIS\":30.2}");
                Assert.True((bool)created["IsSuccessful"], (string)created["ErrorDesc"]);
                s.Call("PUT", "ExRates/2024-01-02;1", "{\"DOV_SATIS\":30.5}");
                Assert.Equal(30.5, (double)s.Call("GET", "ExRates/2024-01-02;1")["Data"]["DOV_SATIS"]);

                // The body is a bare JSON string holding the target date. After the refresh, Jan 4
                // has a rate for currency 1 with the DOV_ALIS 30.1 of the Jan 2 record, and the
                // total rises to 2.
                JObject refresh = s.Call("POST", "ForExs/RefreshExRates", "\"2024-01-04\"");
                Assert.True((bool)refresh["IsSuccessful"], (string)refresh["ErrorDesc"]);
                JObject refreshed = s.Call("GET", "ExRates/2024-01-04;1");
                Assert.Equal(30.1, (double)refreshed["Data"]["DOV_ALIS"]);
                Assert.Equal(2, (int)s.Call("GET", "ExRates")["TotalCount"]);

                Assert.True((bool)s.Call("DELETE", "ExRates/2024-01-02;1")["IsSuccessful"]);
                Assert.Equal(1, (int)s.Call("GET", "ExRates")["TotalCount"]);
                // A key with the date but no SIRA part ends in HTTP status 500.
                s.Call("GET", "ExRates/2024-01-02");
                Assert.Equal(500, s.LastStatus);
            }
        }

        [Fact]
        public void Movements_OfAccountsAndItems_AreRecordedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                // INC_KEY_NUMBER is read as long and counts from 1. The second movement has no
                // TARIH and still gets key 2.
                JObject ah = s.Call("POST", "ARPTransactions", "{\"CARI_KOD\":\"C1\",\"TARIH\":\"2024-01-02\",\"BORC\":100.0}");
                Assert.True((bool)ah["IsSuccessful"], (string)ah["ErrorDesc"]);
                Assert.Equal(1, (long)ah["Data"]["INC_KEY_NUMBER"]);
                Assert.Equal(2, (long)s.Call("POST", "ARPTransactions", "{\"CARI_KOD\":\"C1\",\"ALACAK\":40.0}")["Data"]["INC_KEY_NUMBER"]);
                Assert.Equal(2, (int)s.Call("GET", "ARPTransactions", query: "q=CARI_KOD = 'C1'")["TotalCount"]);
                // The PUT answers with the updated record, so the new BORC can be checked straight
                // from its Data. The later read shows TARIH kept.
                Assert.Equal(75.0, (double)s.Call("PUT", "ARPTransactions/1", "{\"BORC\":75.0}")["Data"]["BORC"]);
                Assert.Equal(new System.DateTime(2024, 1, 2), (System.DateTime)s.Call("GET", "ARPTransactions/1")["Data"]["TARIH"]);
                Assert.True((bool)s.Call("DELETE", "ARPTransactions/1")["IsSuccessful"]);
                Assert.False((bool)s.Call("GET", "ARPTransactions/1")["IsSuccessful"]);

                // Item movements use INCKEYNO instead of INC_KEY_NUMBER. After the delete, a
                // second delete fails and a non-numeric key gives ERR_DORLEVEL.
                JObject sh = s.Call("POST", "ItemTransactions", "{\"STOK_KODU\":\"S1\",\"STHAR_GCKOD\":\"G\",\"STHAR_GCMIK\":10.0}");
                Assert.True((bool)sh["IsSuccessful"], (string)sh["ErrorDesc"]);
                Assert.Equal(1, (long)sh["Data"]["INCKEYNO"]);
                Assert.Equal(4.0, (double)s.Call("PUT", "ItemTransactions/1", "{\"STHAR_GCMIK\":4.0}")["Data"]["STHAR_GCMIK"]);
                Assert.Equal("G", (string)s.Call("GET", "ItemTransactions/1")["Data"]["STHAR_GCKOD"]);
                Assert.Equal(1, (int)s.Call("GET", "ItemTransactions")["TotalCount"]);
                Assert.True((bool)s.Call("DELETE", "ItemTransactions/1")["IsSuccessful"]);
                Assert.False((bool)s.Call("DELETE", "ItemTransactions/1")["IsSuccessful"]);
                Assert.Equal("ERR_DORLEVEL", (string)s.Call("GET", "ItemTransactions/x")["ErrorCode"]);
            }
        }

        [Fact]
        public void Patch_GivesEachClassItsOwnErrorCode()
        {
            using (var s = new RestSession())
            {
                // Each class answers PATCH with its own code, and no record needs to exist for
                // these calls.
                Assert.Equal("NotPatched", (string)s.Call("PATCH", "ARPs/C1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "Items/S1", "{}")["ErrorCode"]);
                Assert.Equal("E103", (string)s.Call("PATCH", "ForExs/1", "{}")["ErrorCode"]);
                Assert.Equal("Error_108001", (string)s.Call("PATCH", "ExRates/2024-01-02;1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "ItemTransactions/1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "ARPTransactions/1", "{}")["ErrorCode"]);
                // GLAccounts differs from the rest: its PATCH ends in HTTP 500 with the envelope
                // code RESPONSE_IS_FAILED rather than a class code.
                JObject muPlan = s.Call("PATCH", "GLAccounts/100", "{}");
                Assert.Equal(500, s.LastStatus);
                Assert.Equal("RESPONSE_IS_FAILED", (string)muPlan["ErrorCode"]);
            }
        }
    }
}
