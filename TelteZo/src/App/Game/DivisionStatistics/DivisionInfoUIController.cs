/*
 * Each time the division info UI raises Enabled, the constructor's handler asks the service client
 * to load the division for the player. The answer comes back separately through the client's
 * DivisionInfoLoaded event. That handler either fills the UI or, on failure, turns off the menu
 * button and returns to the building UI. Both handlers stay attached for the controller's
 * lifetime.
 */
using System;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Game.DivisionStatistics
{
    /// <summary>
    /// Loads the standings of the scene's division from the server each time the division info is
    /// shown. When the server does not answer, the screen closes and its button is disabled.
    /// </summary>
    public class DivisionInfoUIController
    {
        private readonly IDivisionInfoUI _divisionInfoUI;
        private readonly ITaskedGameServiceClient _taskedGameServiceClient;
        private readonly IBuildingMenuUI _buildingMenuUI;
        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly Player _player;
        private readonly Division _division;

        public DivisionInfoUIController(IDivisionInfoUI divisionInfoUI,
            ITaskedGameServiceClient taskedGameServiceClient,
            IBuildingMenuUI buildingMenuUI,
            IGameUISwitcher gameUISwitcher,
            Player player,
            Division division)
        {
            _divisionInfoUI = divisionInfoUI;
            _taskedGameServiceClient = taskedGameServiceClient;
            _buildingMenuUI = buildingMenuUI;
            _gameUISwitcher = gameUISwitcher;
            _player = player;
            _division = division;

            // The division is fixed for the scene, so its name is set once here, while the
            // standings are fetched again on every enabling.
            _divisionInfoUI.SetDivisionName(_division.Name);
            _divisionInfoUI.Enabled += OnEnabled;
            _taskedGameServiceClient.DivisionInfoLoaded += OnDivisionInfoLoaded;
        }

        void OnEnabled(object sender, EventArgs e)
        {
            // Only starts the request; the result arrives later in OnDivisionInfoLoaded, not from
            // this call.
            _taskedGameServiceClient.BeginLoadDivisionInfo(_player, _division);
        }

        void OnDivisionInfoLoaded(object sender, DivisionInfoLoadedEventArgs e)
        {
            if (e.Succeeded)
            {
                _divisionInfoUI.SetDivisionInfo(e.DivisionInfo);
            }
            else
            {
                // With the button disabled the player cannot reopen a screen whose data failed to
                // load, and switching to the building UI closes the one now open.
                _buildingMenuUI.DivisionInfoButtonIsEnabled = false;
                _gameUISwitcher.SwitchToBuildingUI();
            }
        }
    }
}
