/*
 * Exercises the REST service end to end through RestSession, which builds a new database for each
 * test, so every test starts with no projects and sees only the rows it posts itself. The tests
 * cover listing companies, the full create, list, read, update and delete cycle of projects with
 * filtering, paging, sorting and field selection, and the error codes and 404 statuses of routes
 * that are not offered. They also cover which SQL texts the Query resource accepts or refuses, and
 * QueryManager's SQL generation on its own. Answers are read as JSON objects with IsSuccessful,
 * ErrorDesc, ErrorCode, TotalCount and Data fields.
 */
using System.Linq;
using NetOpenX.Rest.Core.BLL;
using NetOpenX.Rest.Core.Models;
using NetOpenX.Rest.Core.Models.OAuth;
using NetOpenX.Rest.Model.NetOpenX;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    public class RestServiceTests
    {
        [Fact]
        public void Companies_AreListedAndReadById()
        {
            using (var s = new RestSession())
            {
                JObject list = s.Call("GET", "CompaniesInfo");
                Assert.True((bool)list["IsSuccessful"], (string)list["ErrorDesc"]);
                // Exactly one company is expected: the DEMO company that RestSession opens. An
                // unknown code such as YOK answers with a null Data.
                Assert.Equal(1, (int)list["TotalCount"]);
                Assert.Equal("DEMO", (string)list["Data"][0]["SIRKET"]);
                Assert.Equal("vtMSSQL", (string)s.Call("GET", "CompaniesInfo/DEMO")["Data"]["VT_TIPI"]);
                Assert.Null(s.Call("GET", "CompaniesInfo/YOK")["Data"]);
            }
        }

        [Fact]
        public void Projects_AreCreatedListedReadUpdatedAndDeleted()
        {
            using (var s = new RestSession())
            {
                Assert.True((bool)s.Call("POST", "Project", "{\"PROJE_KODU\":\"P1\",\"PROJE_ACIKLAMA\":\"Birinci\"}")["IsSuccessful"]);
                JObject created = s.Call("POST", "Project", "{\"PROJE_KODU\":\"P2\",\"PROJE_ACIKLAMA\":\"İkinci\"}");
                // The creating user comes from the session's login, which RestSession opens as
                // ADMIN, not from the posted body.
                Assert.Equal("ADMIN", (string)created["Data"]["KAYITYAPANKUL"]);

                // The q parameter carries a SQL-style filter. The LIKE pattern with a non-ASCII
                // capital letter must match only P2's description.
                JObject filtered = s.Call("GET", "Project", query: "q=PROJE_ACIKLAMA LIKE 'İk%'");
                Assert.Equal(1, (int)filtered["TotalCount"]);
                Assert.Equal("P2", (string)filtered["Data"][0]["PROJE_KODU"]);

                // Worked page: the two projects sorted descending are P2 then P1, and offset 1
                // with limit 1 leaves only P1. TotalCount still counts both rows. Because fields
                // names only PROJE_KODU, PROJE_ACIKLAMA is absent from the row.
                JObject page = s.Call("GET", "Project", query: "limit=1&offset=1&sort=PROJE_KODU desc&fields=PROJE_KODU");
                Assert.Equal(2, (int)page["TotalCount"]);
                Assert.Equal("P1", (string)page["Data"].Single()["PROJE_KODU"]);
                Assert.Null(page["Data"][0]["PROJE_ACIKLAMA"]);

                // The PUT body carries only the changed column. Both the returned record and a
                // fresh GET must show the new value.
                JObject updated = s.Call("PUT", "Project/P1", "{\"PROJE_ACIKLAMA\":\"Değişti\"}");
                Assert.Equal("Değişti", (string)updated["Data"]["PROJE_ACIKLAMA"]);
                Assert.Equal("Değişti", (string)s.Call("GET", "Project/P1")["Data"]["PROJE_ACIKLAMA"]);

                // After the delete, reading P1 fails and the list holds only P2.
                Assert.True((bool)s.Call("DELETE", "Project/P1")["IsSuccessful"]);
                Assert.False((bool)s.Call("GET", "Project/P1")["IsSuccessful"]);
                Assert.Equal(1, (int)s.Call("GET", "Project")["TotalCount"]);
            }
        }

        [Fact]
        public void Operations_AClassDoesNotOffer_GiveItsErrorCode()
        {
            using (var s = new RestSession())
            {
                // Statements answers both listing and deletion with its own code. PATCH on a
                // resource and POST on CompaniesInfo give the generic codes instead.
                Assert.Equal("Error_108001", (string)s.Call("GET", "Statements")["ErrorCode"]);
                Assert.Equal("Error_108001", (string)s.Call("DELETE", "Statements/1")["ErrorCode"]);
                Assert.Equal("ERR_NOTSUPPORTED", (string)s.Call("PATCH", "Project/P1", "{}")["ErrorCode"]);
                Assert.Equal("ERR_SERVICE_NOT_FOUND", (string)s.Call("POST", "CompaniesInfo", "{}")["ErrorCode"]);
                // An unknown resource, an unknown method name and GetConnection used as a method
                // name are checked by the HTTP status, which must be 404.
                s.Call("GET", "Nothing");
                Assert.Equal(404, s.LastStatus);
                s.Call("POST", "Project/NoSuchMethod", "{}");
                Assert.Equal(404, s.LastStatus);
                s.Call("POST", "Project/GetConnection", "{}");
                Assert.Equal(404, s.LastStatus);
            }
        }

        [Fact]
        public void Query_RunsAnAllowedSelect_ThroughConnAndNetRS()
        {
            using (var s = new RestSession())
            {
                // Rows are posted first because the database starts empty.
                s.Call("POST", "Project", "{\"PROJE_KODU\":\"P1\",\"PROJE_ACIKLAMA\":\"Birinci\"}");
                s.Call("POST", "Project", "{\"PROJE_KODU\":\"P2\",\"PROJE_ACIKLAMA\":\"İkinci\"}");
                // The same SELECT, with TOP, a NOLOCK hint and an N-prefixed literal, goes once
                // through the plain Query route and once through PostNetRS. Both must return only
                // the P1 row.
                const string sql = "{\"TSql\":\"SELECT TOP 5 PROJE_KODU, PROJE_ACIKLAMA FROM TBLPROJE WITH (NOLOCK) WHERE PROJE_KODU = N'P1'\"}";
                JObject viaConn = s.Call("POST", "Query", sql);
                Assert.True((bool)viaConn["IsSuccessful"], (string)viaConn["ErrorDesc"]);
                Assert.Equal("Birinci", (string)viaConn["Data"].Single()["PROJE_ACIKLAMA"]);
                JObject viaNetRS = s.Call("POST", "Query/PostNetRS", sql);
                Assert.Equal("Birinci", (string)viaNetRS["Data"].Single()["PROJE_ACIKLAMA"]);
                // The ORDER BY must survive checking, so the rows come back as P2 then P1.
                JObject ordered = s.Call("POST", "Query", "{\"TSql\":\"SELECT PROJE_KODU FROM TBLPROJE ORDER BY PROJE_KODU DESC\"}");
                Assert.Equal(new[] { "P2", "P1" }, ordered["Data"].Select(r => (string)r["PROJE_KODU"]));
            }
        }

        /// <summary>
        /// Each case pairs a refused statement with a fragment its ErrorDesc must contain. A null
        /// TSql gets the same answer as two statements.
        /// </summary>
        [Theory]
        [InlineData("DELETE FROM TBLPROJE", "Invalid statement")]
        [InlineData("UPDATE TBLPROJE SET PROJE_ACIKLAMA = N'x'", "not a valid data modification")]
        [InlineData("SELECT 1; SELECT 2", "errorTSQLParseOneStatement")]
        [InlineData("SELECT * FROM TBLPROJE ORDER BY (SELECT 1)", "not a valid data select")]
        [InlineData("EXEC('SELECT 1')", "Invalid statement")]
        [InlineData(null, "errorTSQLParseOneStatement")]
        public void Query_RefusesWhatTheListsForbid(string sql, string reason)
        {
            using (var s = new RestSession())
            {
                // Building the body as a JObject lets the null case go out as a JSON null rather
                // than as a string.
                JObject res = s.Call("POST", "Query", new JObject { ["TSql"] = sql }.ToString());
                Assert.False((bool)res["IsSuccessful"]);
                Assert.Contains(reason, (string)res["ErrorDesc"]);
            }
        }

        [Fact]
        public void Query_IsRefusedOnOracle()
        {
            // Only the login's DbType is Oracle here, and that alone makes Query refuse even a GET
            // with a tsql parameter.
            using (var s = new RestSession(JNVTTipi.ORACLE))
            {
                Assert.Contains("Oracle", (string)s.Call("GET", "Query", query: "tsql=SELECT 1")["ErrorDesc"]);
            }
        }

        [Fact]
        public void QueryManager_CopyKeepsItsOwnParameters_AndRefusesUnknownColumns()
        {
            // The copy must own its parameters: adding a field and appending a filter to it leaves
            // the original's Fields empty and its Filter as "A=1".
            var qm = new QueryManager(new QueryParameters { Filter = "A=1", Limit = 10 });
            QueryManager copy = qm.Copy();
            copy.qpm.Fields.Add("PROJE_KODU");
            copy.qpm.FilterAppendCondition("B=2");
            Assert.Empty(qm.qpm.Fields);
            Assert.Equal("A=1", qm.qpm.Filter);
            // Worked output: each condition is parenthesised and joined by AND, and the single
            // field also becomes the ORDER BY. Limit 10 with no offset gives OFFSET 0 and FETCH
            // NEXT 10. The count query keeps the WHERE but drops the ordering and paging.
            Assert.Equal("SELECT PROJE_KODU FROM TBLPROJE WITH (NOLOCK) WHERE (A=1) AND (B=2) ORDER BY PROJE_KODU OFFSET 0 ROWS FETCH NEXT 10 ROWS ONLY",
                copy.GenerateSelectQuery(typeof(Project)));
            Assert.Equal("SELECT COUNT(*) FROM TBLPROJE WITH (NOLOCK) WHERE (A=1) AND (B=2)", copy.LastCountQuery);
            // A field that is not a column of Project makes generation throw ArgumentException
            // before any SQL is returned.
            copy.qpm.Fields.Add("X; DROP TABLE T");
            Assert.Throws<System.ArgumentException>(() => copy.GenerateSelectQuery(typeof(Project)));
        }
    }
}
