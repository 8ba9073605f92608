using System.Collections.Generic;
using System.ServiceModel;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.CoreObjects;
using TelteZo.Server.Interfaces;

namespace TelteZo.Infrastructure.ServiceAccess
{
    using CoreObjects.Players;


    /// <summary>
    /// This is a wrapper around another implementation of   <see cref="IGameServiceClient"/> which
    /// provides offline compatibility by saving the player id locally in PlayerPrefs, and
    /// if the player id is -1 (actually meaning it was never saved, but is still -1 in the local
    /// PlayerPrefs and in the local Player object), it saves the player to the server before
    /// any modification happens on the server side.
    /// The purpose of this is to provide a seamless way to randomly disconnected users to
    /// continue using the app without seeing errors and having to deal with their account staying
    /// in a limbo without being able to take the actions they want to do.
    /// Since there is no server-side support (authentication, google login, etc.),
    /// all player ids are generated inside the game.
    /// In the game there are 3 basic types of server communications:
    /// 1. Loading the startup data: This is the only information needed with the player id from the
    ///    server when the app is started. So this should return the data if the player is saved on
    ///    the server, but for the offline compatibility it must create the player on both sides
    ///    and return the basic player information, which is not that much information anyway.
    /// 2. Generic data manipulation: These are primarily from the services in 
    ///    <see cref="TelteZo.Infrastructure.Presentation" />.
    ///    These methods are provided with a Player object which is fetched from the server 
    ///    and deserialized to a Player already. In this case the player id in the local PlayerPrefs
    ///    is not used, and since the player is already on the server, no special treatment is needed.
    /// 3. Loading the opponent data specific to the game: This is one of the few methods defined
    ///    inside the actual client defined above, and the generic data manipulation is done
    ///    by building custom messages and sending them using the ExecuteServerOperation methods.
    ///    This also provides access to the player object like the services above, so no special
    ///    handling is required since these wrap around the overridable original implementation.
    /// So basically this type of offline compatibility is achieved by this class and
    /// <see cref="LocalPlayerDataService"/> working together.
    /// The player object fetched from the local PlayerPrefs storage contains a default id of -1,
    /// and this is passed to server implementations; in the generic data access case it will
    /// be stored on the server database with the -1 player id. To access the servicess the player
    /// has to create a new profile, but due to the limbo state this will create more anomalies
    /// on the server than directly creating the profile, so this is a little bit better way.
    /// In the startup data access, the client detects a -1 id player and creates it in the database,
    /// gets the new id from the server, and updates it in the local preferences as well as
    /// storing it in the player object that is about to be returned to the game, providing
    /// fully working communication and data saving after this process, by calling the
    /// original implementation of the operation.
    /// If the game is created offline from the start, of course all of the data access operations
    /// will fail due to network problems, so the player persistence load and save processes will
    /// retry until the player creates the account manually or the network connection is restored
    /// and the client side communications are taken care of by the actual ServiceClient instance.
    /// </summary>
    public class OfflineSafeGameServiceClient : GameServiceClient
    {
        #region Fields

        private readonly IPlayerDataService _localPlayerDataService;

        #endregion Fields

        #region Constructor(s)

        public OfflineSafeGameServiceClient(IPlayerDataService localPlayerDataService)
        {
            _localPlayerDataService = localPlayerDataService;
        }

        #endregion Constructor(s)

        #region Method Overrides

        public override StartupData LoadStartupData(int playerId)
        {
            if (playerId == -1)
            {
                var player = _localPlayerDataService.GetPlayer();
                SavePlayerToServerAndSaveNewIdLocally(player);
                playerId = player.Id;
            }

            return base.LoadStartupData(playerId);
        }

        public override IList<Player> LoadOpponentsForPlayer(Player player, int opponentCount)
        {
            if (player.Id == -1)
            {
                SavePlayerToServerAndSaveNewIdLocally(player);
            }

            return base.LoadOpponentsForPlayer(player, opponentCount);
        }

        #endregion Method Overrides

        #region Helpers

        private void SavePlayerToServerAndSaveNewIdLocally(Player player)
        {
            var createdPlayerId = this.ExecuteServerOperation((service) =>
            {
                return service.CreatePlayerAndReturnId(player.Name);
            });

            player.Id = createdPlayerId;

            _localPlayerDataService.SavePlayer(player);
        }

        #endregion Helpers
    }
}
