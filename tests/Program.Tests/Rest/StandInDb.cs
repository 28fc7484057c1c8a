using System;
using System.Data.Common;
using System.IO;
using DbStandIn;

namespace Program.Tests.Rest
{
    /// <summary>Makes a stand-in database with the ERP's schema scripts (schema/netopenx-*.sql).</summary>
    internal static class StandInDb
    {
        public static DbProviderFactory Create(string connectionString)
        {
            using (DbConnection c = DbStandInFactory.Instance.CreateConnection())
            {
                c.ConnectionString = connectionString;
                c.Open();
                foreach (string script in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema"), "netopenx-*.sql"))
                {
                    using (DbCommand cmd = c.CreateCommand())
                    {
                        cmd.CommandText = File.ReadAllText(script);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            return DbStandInFactory.Instance;
        }
    }
}
