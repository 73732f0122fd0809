using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace IXVEVO.Vision.Dirctr.DNA.DBHndl.Tests
{
    /// <summary>
    /// The tests share one DNA.db: DNADBUtilities keeps its state in statics. Before the first DBDataHandler is created, the working
    /// directory moves to a new folder with a README.md that carries the key on a line of its own, with line feeds alone; the example's sample catalogue is then loaded.
    /// </summary>
    public class DatabaseFixture
    {
        /// <summary>
        /// 32 ASCII characters give a 32-byte AES key. The tests encrypt with it, so values they
        /// prepare decrypt with the key the handler reads from README.md.
        /// </summary>
        public const string Key = "7f3c9a1e5b2d4f6a8c0e1b3d5f7a9c2e";
        public string Folder { get; } = Directory.CreateTempSubdirectory("dna-tests-").FullName;

        public DatabaseFixture()
        {
            // This must happen before the first DBDataHandler, because DNADBUtilities reads its
            // state once into statics.
            File.WriteAllText(Path.Combine(Folder, "README.md"), "# Tests\n\nEncryptionKey: " + Key + "\n\nThe key's line need not be the last.\n");
            // DNA.db is created in the working directory.
            Directory.SetCurrentDirectory(Folder);
            // Created only so that DNA.db exists, built from the schema, before sample.sql runs
            // against it.
            new DBDataHandler();
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql")));
        }

        /// <summary>
        /// Runs SQL on DNA.db and returns the rows it selects
        /// </summary>
        public List<object[]> Execute(string sql, params object[] values)
        {
            List<object[]> rows = new List<object[]>();
            // Each call opens its own connection to the file the handler writes.
            using(SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(Folder, "DNA.db")))
            using(SqliteCommand command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                for(int i = 0; i < values.Length; i++)
                {
                    // Values bind by position as @p0, @p1 and so on.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                // Insert and Delete run here too and give an empty list.
                using(SqliteDataReader reader = command.ExecuteReader())
                {
                    while(reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// The name must match [Collection] on each test class. Those classes then share this one
    /// fixture and do not run in parallel, which the shared DNA.db and static ResultItem rely on.
    /// </summary>
    [CollectionDefinition("DNA database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
