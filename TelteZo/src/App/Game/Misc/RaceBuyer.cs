/*
 * Handles the building UI's buy-more-races request. When the player has enough stars, they are
 * spent and RaceCountOfPurchase races are added to the current share. The player is then saved
 * locally and a save is begun on the server. When stars are short, the star shop opens and the
 * player is left unchanged.
 */
using System;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Infrastructure.DataAccess.Players;

namespace TelteZo.App.Game.Misc
{
    /// <summary>
    /// Sells more races for stars once the player has none left in the share; with too few stars
    /// the star shop opens instead.
    /// </summary>
    public class RaceBuyer
    {
        public const int RaceCountOfPurchase = 5;
        public const int StarPriceOfRaces = 3;

        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly IPlayerDataService _playerDataService;
        private readonly ITaskedGameServiceClient _taskedGameServiceClient;
        private readonly IGameAudioPlayer _gameAudioPlayer;
        private readonly Player _player;

        public RaceBuyer(IBuildingUI buildingUI,
            IGameUISwitcher gameUISwitcher,
            IPlayerDataService playerDataService,
            ITaskedGameServiceClient taskedGameServiceClient,
            IGameAudioPlayer gameAudioPlayer,
            Player player)
        {
            _gameUISwitcher = gameUISwitcher;
            _playerDataService = playerDataService;
            _taskedGameServiceClient = taskedGameServiceClient;
            _gameAudioPlayer = gameAudioPlayer;
            _player = player;

            // Enabled once at construction. The affordability check happens on each request
            // instead.
            buildingUI.BuyMoreRacesButtonIsEnabled = true;
            buildingUI.BuyMoreRacesRequested += OnBuyMoreRacesRequested;
        }

        void OnBuyMoreRacesRequested(object sender, EventArgs e)
        {
            // Example: with 2 stars the star shop opens and nothing changes. With 3 stars they
            // drop to 0 and the races in the share rise by 5.
            if (_player.Stars < StarPriceOfRaces)
            {
                _gameUISwitcher.SwitchToStarShopUI();
                return;
            }

            _player.Stars -= StarPriceOfRaces;
            _gameAudioPlayer.PlayConsumeStarSound();
            _player.RemainingRacesInCurrentShare += RaceCountOfPurchase;
            // Saved on the device before the asynchronous server save is begun, so the local copy
            // holds the purchase whatever the server call does.
            _playerDataService.SavePlayer(_player);
            // The server keeps the races of the share, so it is told too.
            _taskedGameServiceClient.BeginSavePrimitivePropertiesOfPlayer(_player);
        }
    }
}
