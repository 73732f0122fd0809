using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace IXVEVO.Vision.MgrInf.PDB.SqLite
{
    /// <summary>
    /// This class provides the SQLite database DNA.db in the working directory.
    /// The database is created from the schema DNA.sql of this library when the file is missing.
    /// </summary>
    public class SQLiteDatabaseProvider : IDataBaseProvider
    {
        private const string DatabaseFile = "DNA.db";
        private const string SchemaResource = "DNA.sql";
        private readonly string connectionString;

        public SQLiteDatabaseProvider()
        {
            string dbPath = Path.GetFullPath(DatabaseFile);
            connectionString = new SqliteConnectionStringBuilder() { DataSource = dbPath }.ToString();

            if(File.Exists(dbPath) == false)
            {
                CreateDatabase();
            }
        }

        /// <summary>
        /// This method opens a new connection to the database
        /// </summary>
        public DbConnection OpenConnection()
        {
            SqliteConnection connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// This method creates the tables, views and entities of the schema
        /// </summary>
        private void CreateDatabase()
        {
            using(StreamReader reader = new StreamReader(typeof(SQLiteDatabaseProvider).Assembly.GetManifestResourceStream(SchemaResource)))
            using(DbConnection connection = OpenConnection())
            using(DbCommand command = connection.CreateCommand())
            {
                command.CommandText = reader.ReadToEnd();
                command.ExecuteNonQuery();
            }
        }
    }
}
