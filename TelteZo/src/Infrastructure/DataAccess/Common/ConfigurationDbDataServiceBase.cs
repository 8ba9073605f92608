/*
 * Opens the configuration database read-only on the first use of Connection. If the database file
 * is missing or the SQL script is newer, it is first rebuilt from the script. The rebuild runs in
 * a side file inside one transaction and only then replaces the database, under a lock shared by
 * every instance.
 */
using System.IO;
using System.Linq;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Common
{
    /// <summary>
    /// Reads the configuration database. The game ships it as a SQL script; its working copy is
    /// built from the script when it is missing or older than the script.
    /// </summary>
    public abstract class ConfigurationDbDataServiceBase
    {
        private static readonly object BuildingLock = new object();
        private readonly IDatabasePathProvider _databasePathProvider;
        private SQLiteConnection _connection;

        protected ConfigurationDbDataServiceBase(IDatabasePathProvider databasePathProvider)
        {
            _databasePathProvider = databasePathProvider;
        }

        /// <summary>
        /// Opened lazily once per instance and kept for later calls.
        /// </summary>
        protected SQLiteConnection Connection => _connection ?? (_connection = OpenConnection());

        private SQLiteConnection OpenConnection()
        {
            var sourcePath = _databasePathProvider.SourcePathOfConfigurationDb;
            var path = _databasePathProvider.ConfigurationDbPath;
            lock (BuildingLock)
            {
                if (!File.Exists(path) || File.GetLastWriteTimeUtc(sourcePath) > File.GetLastWriteTimeUtc(path))
                {
                    // Building beside the target means a failed run leaves the previous database
                    // in place; any leftover side file is deleted first.
                    var buildingPath = path + ".building";
                    File.Delete(buildingPath);
                    using (var connection = new SQLiteConnection(buildingPath))
                    {
                        // Statements are separated by semicolons, and blank pieces, such as the
                        // one after the last semicolon, are dropped.
                        var statements = File.ReadAllText(sourcePath).Split(';').Where(s => !string.IsNullOrWhiteSpace(s));
                        connection.RunInTransaction(() =>
                        {
                            foreach (var statement in statements)
                            {
                                connection.Execute(statement);
                            }
                        });
                    }

                    // Runs after the using block has closed the building connection; the overwrite
                    // flag replaces an outdated database.
                    File.Move(buildingPath, path, true);
                }
            }

            return new SQLiteConnection(path, SQLiteOpenFlags.ReadOnly);
        }
    }
}
