using System.Collections.Generic;
using TelteZo.App.MainMenu.Login;
using TelteZo.App.MainMenu.UI;
using TelteZo.App.Shared.DivisionSharing;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.App.StarShopping;
using TelteZo.App.StarShopping.UI;
using TelteZo.Infrastructure.DataAccess.Players;

namespace TelteZo.App.MainMenu.Startup
{
    /// <summary>
    /// Owns the main menu's loop: starts with the login screen for a new player or with the
    /// startup data of the saved one, and updates the tasks and the share countdown each frame.
    /// The login and star shop controllers are taken only to be built: they act on their screens'
    /// events.
    /// </summary>
    public class MainMenuRouter
    {
        private readonly MainMenuUIController _mainMenuUIController;
        private readonly IMainMenuUISwitcher _mainMenuUISwitcher;
        private readonly IPlayerDataService _playerDataService;
        private readonly IStarShop _starShop;
        private readonly List<IUpdatable> _updatables;

        public MainMenuRouter(MainMenuUIController mainMenuUIController,
            LoginUIController loginUIController,
            StarShopUIController starShopUIController,
            IMainMenuUISwitcher mainMenuUISwitcher,
            IPlayerDataService playerDataService,
            IStarShop starShop,
            TaskFactory taskFactory,
            DivisionShareTimeUpdater divisionShareTimeUpdater)
        {
            _mainMenuUIController = mainMenuUIController;
            _mainMenuUISwitcher = mainMenuUISwitcher;
            _playerDataService = playerDataService;
            _starShop = starShop;

            _updatables = new List<IUpdatable>
            {
                taskFactory,
                divisionShareTimeUpdater
            };
        }

        public void Start()
        {
            _starShop.BeginInitialize();

            if (_playerDataService.PlayerIsCreated())
            {
                _mainMenuUIController.BeginLoadStartupData();
            }
            else
            {
                _mainMenuUISwitcher.SwitchToLoginUI();
            }
        }

        public void Update()
        {
            foreach (var updatable in _updatables)
            {
                updatable.Update();
            }
        }
    }
}
