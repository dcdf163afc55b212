using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// The database file, the working directory and the feature flags are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MotionDatabaseTools.Tests
{
    /// <summary>
    /// Does the host's part for one test: makes the Motion Database from stubs/MotionDatabase.sql
    /// in a new working directory, where MotionDatabaseToolsFactory looks for it on this OS,
    /// registers the OleDb provider and writes the feature flag file.
    /// </summary>
    sealed class TestDatabase : IDisposable
    {
        private readonly string previousDirectory_ = Directory.GetCurrentDirectory();
        private readonly string directory_ = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public static string Sample => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Sample.cmf"));

        public TestDatabase(bool signing = false)
        {
            DbProviderFactories.RegisterFactory("System.Data.OleDb", OleDbFactory.Instance);
            Directory.CreateDirectory(directory_);
            Directory.SetCurrentDirectory(directory_);
            Run(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "MotionDatabase.sql")), null, command => command.ExecuteNonQuery());
            SetFeatureFlags(signing ? "CMFSigning=true" : "");
        }

        private static void SetFeatureFlags(string content)
        {
            File.WriteAllText(AppContext.BaseDirectory + @"\FeatureFlags.txt", content);
            MotionDatabaseHelpers.InitializeFeatures();
        }

        public long Count(string table) => (long)Run("SELECT COUNT(*) FROM " + table, null, command => command.ExecuteScalar());

        public object Query(string sql, string catalogNumber) => Run(sql, catalogNumber, command => command.ExecuteScalar());

        private static T Run<T>(string sql, string catalogNumber, Func<SqliteCommand, T> execute)
        {
            using (SqliteConnection connection = new SqliteConnection(@"Data Source=\Fenlevio\Motion\MotionDatabase.mdb;Pooling=False"))
            using (SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                if (catalogNumber != null)
                {
                    command.Parameters.AddWithValue("$catalogNumber", catalogNumber);
                }
                return execute(command);
            }
        }

        public void Dispose()
        {
            SetFeatureFlags("");
            Directory.SetCurrentDirectory(previousDirectory_);
            Directory.Delete(directory_, true);
        }
    }
}
