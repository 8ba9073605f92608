using System.Linq;
using SQLite;
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Common;
using TelteZo.Infrastructure.DataAccess.Divisions;

namespace TelteZo.Infrastructure.DataAccess.Players
{
    /// <summary>
    /// Keeps the one player of this device as a SaveablePlayer row of the user data database.
    /// </summary>
    public class LocalPlayerDataService : UserDataDbDataServiceBase, IPlayerDataService
    {
        private readonly IDivisionDataService _divisionDataService;

        public LocalPlayerDataService(IDatabasePathProvider databasePathProvider, IDivisionDataService divisionDataService)
            : base(databasePathProvider)
        {
            _divisionDataService = divisionDataService;
        }

        /// <summary>
        /// Null when no player is saved.
        /// </summary>
        public Player GetPlayer()
        {
            CreateTableIfNotExists();
            var savedPlayer = CurrentConnection.Table<SaveablePlayer>().FirstOrDefault();
            return savedPlayer?.ToPlayer(_divisionDataService.GetAllLocalDivisions());
        }

        public bool PlayerIsCreated()
        {
            CreateTableIfNotExists();
            return CurrentConnection.Table<SaveablePlayer>().Count() > 0;
        }

        /// <summary>
        /// Replaces the saved player, also when its id changed (a player created offline gets its
        /// id from the server later).
        /// </summary>
        public void SavePlayer(Player player)
        {
            CreateTableIfNotExists();
            var savedPlayer = SaveablePlayer.CreateFromPlayer(player);
            CurrentConnection.RunInTransaction(() =>
            {
                CurrentConnection.DeleteAll<SaveablePlayer>();
                CurrentConnection.Insert(savedPlayer);
            });
        }

        private void CreateTableIfNotExists()
        {
            CurrentConnection.CreateTable<SaveablePlayer>(CreateFlags.None);
        }
    }
}
