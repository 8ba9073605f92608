using System;
using System.Collections.Generic;
using TelteZo.App.MainMenu.UI;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Players;

namespace TelteZo.App.MainMenu.Login
{
    /// <summary>
    /// Creates the player from the name typed on the login screen: on the server when it answers,
    /// otherwise locally with the id -1 that the offline-safe client replaces once online. Either
    /// way the player is saved locally and the main menu loads.
    /// </summary>
    public class LoginUIController
    {
        public const int OfflinePlayerId = -1;

        private readonly ILoginUI _loginUI;
        private readonly ITaskedGameServiceClient _taskedGameServiceClient;
        private readonly IPlayerDataService _playerDataService;
        private readonly MainMenuUIController _mainMenuUIController;

        public LoginUIController(ILoginUI loginUI,
            ITaskedGameServiceClient taskedGameServiceClient,
            IPlayerDataService playerDataService,
            MainMenuUIController mainMenuUIController)
        {
            _loginUI = loginUI;
            _taskedGameServiceClient = taskedGameServiceClient;
            _playerDataService = playerDataService;
            _mainMenuUIController = mainMenuUIController;

            _loginUI.SubmitRequested += OnSubmitRequested;
            _taskedGameServiceClient.PlayerCreated += OnPlayerCreated;
        }

        void OnSubmitRequested(object sender, EventArgs e)
        {
            _taskedGameServiceClient.BeginCreatePlayer(_loginUI.PlayerName);
        }

        void OnPlayerCreated(object sender, PlayerCreatedEventArgs e)
        {
            var player = e.Succeeded ? e.Player : new Player { Id = OfflinePlayerId, Name = _loginUI.PlayerName };

            player.Money = Money.Zero;
            player.RemainingRacesInCurrentShare = Player.DefaultCountOfRacesInShare;
            player.UpgradingStatus = new UpgradingStatus();
            player.SetPractiseDivisions(new List<Division>());

            _playerDataService.SavePlayer(player);
            _mainMenuUIController.BeginLoadStartupData();
        }
    }
}
