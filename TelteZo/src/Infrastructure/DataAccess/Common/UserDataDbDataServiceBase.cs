using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Common
{
    /// <summary>
    /// Reads and writes the player's own database, created on first use.
    /// </summary>
    public abstract class UserDataDbDataServiceBase
    {
        private readonly IDatabasePathProvider _databasePathProvider;
        private SQLiteConnection _currentConnection;

        protected UserDataDbDataServiceBase(IDatabasePathProvider databasePathProvider)
        {
            _databasePathProvider = databasePathProvider;
        }

        protected SQLiteConnection CurrentConnection =>
            _currentConnection ?? (_currentConnection = new SQLiteConnection(_databasePathProvider.UserDataDbPath));
    }
}
