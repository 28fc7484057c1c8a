/*
 * Stand-in for the database administrator's part: makes a database file of the stand-in from a
 * schema script (SQLite dialect), as the real databases would have been set up on the server.
 */
using System.IO;
using Mono.Data.Sqlite;

namespace DbStandIn
{
    /// <summary>
    /// Creates database files from the schema scripts beside the stand-in (schema/*.sql).
    /// </summary>
    public static class DbStandInDatabase
    {
        /// <summary>
        /// Creates (or replaces) databaseFile and runs the scripts in it, in order.
        /// </summary>
        public static void Create(string databaseFile, params string[] scriptFiles)
        {
            if (File.Exists(databaseFile))
                File.Delete(databaseFile);
            using (var connection = new SqliteConnection("Data Source=" + databaseFile))
            {
                connection.Open();
                foreach (string scriptFile in scriptFiles)
                {
                    using (SqliteCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = File.ReadAllText(scriptFile);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
