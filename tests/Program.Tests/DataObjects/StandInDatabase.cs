using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Dorlevel.EFatura.DataObjects;
using Dorlevel.EFatura.DataObjects.Repository;
using Xunit;

namespace Program.Tests.DataObjects
{
    /// <summary>
    /// The repositories' configuration is static, so their tests run one at a time.
    /// </summary>
    [CollectionDefinition("DataObjects database", DisableParallelization = true)]
    public class DataObjectsDatabaseCollection
    {
    }

    /// <summary>
    /// A fresh stand-in database per test, made the way the example makes it (schema scripts and the
    /// sample settings), with the repositories configured on it as the example does.
    /// </summary>
    [Collection("DataObjects database")]
    public abstract class StandInDatabase : IDisposable
    {
        protected readonly string Dir;

        static StandInDatabase()
        {
            // The test host has no .config of its own; register the stand-in as a program's .config does.
            DbProviderFactories.GetFactoryClasses();
            var table = (DataTable)typeof(DbProviderFactories).GetField("_providerTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            if (!table.Rows.Cast<DataRow>().Any(r => (string)r["InvariantName"] == "Oracle.DataAccess.Client"))
                table.Rows.Add("DbStandIn", "SQLite stand-in", "Oracle.DataAccess.Client", typeof(DbStandIn.DbStandInFactory).AssemblyQualifiedName);
        }

        protected StandInDatabase()
        {
            Dir = Path.Combine(Path.GetTempPath(), "dataobjects-" + Guid.NewGuid().ToString("N"));
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            DataObjectsExample.Program.Create(Dir, Path.Combine(bin, "schema"), Path.Combine(bin, "sample", "settings.sql"));
            ServiceRepository.Configure(DataObjectsExample.Program.ConnectionString(Dir), "main", ProviderType.OracleDataAccessClient);
        }

        protected static string Sample(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample", name);
        }

        /// <summary>
        /// Runs a query on the stand-in and returns the first column of the first row.
        /// </summary>
        protected static object Scalar(string sql)
        {
            using (DbConnection cn = BaseRepository.CreateConnection())
            {
                cn.Open();
                DbCommand cmd = cn.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        protected static TBLEFATZARF Envelope(string zarfId, byte tip, short branch = 0, string xml = "<Zarf>Ğİ Şirket</Zarf>")
        {
            return new TBLEFATZARF { SUBE_KODU = branch, ZARFID = zarfId, TARIH = DateTime.Now, ZARFTIP = 1, TIP = tip, XMLVERI = xml, DURUM = 0 };
        }

        protected static TBLEFATURA Invoice(string uuid, string zarfId, short branch = 0)
        {
            return new TBLEFATURA { SUBE_KODU = branch, GIB_FATIRS_NO = "ABC" + uuid, FTIRSIP = "1", TARIH = DateTime.Now, XMLVERI = "<Invoice/>", DURUM = 0, ZARFID = zarfId, UUID = uuid };
        }

        protected static TBLEFATYANIT Response(string yanitId, string zarfId, string refZarfId)
        {
            return new TBLEFATYANIT { YANITID = yanitId, TARIH = DateTime.Now, XMLVERI = "<ApplicationResponse/>", DURUM = 0, ZARFID = zarfId, REFZARFID = refZarfId };
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Dir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
