/*
 * Each instance creates a database file in a new temporary folder from the schema scripts beside
 * the test binaries. It then opens company DEMO as ADMIN through a Kernel and gives that login,
 * with the same connection string, to a RestDispatcher. Call sends each request through the
 * dispatcher under /api/v2/ and keeps its status, Execute writes to the same file directly, and
 * Dispose removes the folder.
 */
using System;
using System.Collections.Specialized;
using System.Data.Common;
using System.IO;
using System.Linq;
using DbStandIn;
using NetOpenX.Rest.Core.Data;
using NetOpenX.Rest.Core.Models.OAuth;
using NetOpenX.Rest.Host;
using NetOpenX50;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Program.Tests.Rest
{
    /// <summary>A REST session on a fresh stand-in database in a temporary folder, called through the host's dispatcher.</summary>
    internal sealed class RestSession : IDisposable
    {
        /// <summary>
        /// The folder belongs to this session alone and is deleted in Dispose.
        /// </summary>
        private readonly string dir;
        private readonly RestDispatcher dispatcher;
        /// <summary>
        /// This connection string is shared by the dispatcher's settings and Execute, so both work
        /// on the same file.
        /// </summary>
        private readonly string cs;

        public RestSession(JNVTTipi dbType = JNVTTipi.MSSQL)
        {
            // A GUID-named folder keeps tests running in parallel from sharing a database.
            dir = Path.Combine(Path.GetTempPath(), "rest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string db = Path.Combine(dir, "erp.db");
            // Every netopenx-*.sql script in the schema folder under the base directory is applied
            // to the new file.
            DbStandInDatabase.Create(db, Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema"), "netopenx-*.sql"));
            cs = "Data Source=" + db;
            DbProviderFactory factory = DbStandInFactory.Instance;
            var kernel = new Kernel();
            // The company is always opened as vtMSSQL. The dbType argument only sets the login's
            // DbType, which is what the Oracle test changes.
            Sirket sirket = kernel.yeniSirket(TVTTipi.vtMSSQL, "DEMO", "ADMIN", 0, factory, cs);
            var auth = new JLogin { NKernel = kernel, NSirket = sirket, NNetRS = kernel.yeniNetRS(sirket), DbType = dbType };
            dispatcher = new RestDispatcher(auth, new DbSettings(factory, cs), false);
        }

        /// <summary>Asserts that the answer is successful (showing its error otherwise) and returns it.</summary>
        public static JObject Ok(JObject res)
        {
            Assert.True((bool)res["IsSuccessful"], (string)res["ErrorDesc"]);
            return res;
        }

        /// <summary>
        /// This is the status of the latest Call, for tests whose check is a 404 rather than JSON
        /// content.
        /// </summary>
        public int LastStatus { get; private set; }

        /// <summary>Runs a statement on the session's database itself, for rows that no resource writes.</summary>
        public void Execute(string sql)
        {
            // Each Execute opens and closes its own connection.
            using (DbConnection cn = DbStandInFactory.Instance.CreateConnection())
            {
                cn.ConnectionString = cs;
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Calls the service; query is "a=1&amp;b=2" (unescaped values).</summary>
        public JObject Call(string verb, string path, string body = null, string query = null)
        {
            var qs = new NameValueCollection();
            // Each pair must contain '=' and is split at the first one, so a value may itself hold
            // '=' as q filters do. Values are not URL-decoded, and a repeated key keeps its last
            // value.
            foreach (string pair in (query ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                qs[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            RestResponse res = dispatcher.Handle(verb, "/api/v2/" + path, qs, body);
            LastStatus = res.Status;
            return JObject.Parse(res.Json);
        }

        public void Dispose()
        {
            // An IOException during deletion is ignored, so a file still held open does not fail
            // the test.
            try
            {
                Directory.Delete(dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
