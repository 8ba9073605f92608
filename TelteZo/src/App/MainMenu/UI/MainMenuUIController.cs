/*
 * BeginLoadStartupData switches to the planet screen and asks the tasked client for the saved
 * player's data. The answer arrives in OnStartupDataLoaded. That handler builds the current player
 * and division list and stores them through SetPlayer, which also publishes the player statically.
 * Every menu request handler acts on _player and _divisions, so these handlers rely on a startup
 * result having arrived first. Dropping to a lower division ends by calling BeginLoadStartupData
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.MainMenu.Login;
using TelteZo.App.Shared.Ads;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.UI;
using TelteZo.App.StarShopping;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Divisions;
using TelteZo.Infrastructure.DataAccess.Players;

namespace TelteZo.App.MainMenu.UI
{
    /// <summary>
    /// Fills the planet menu with the startup data (from the server, or the local data when it does
    /// not answer) and handles its requests: start a division, unlock practise mode for stars, drop
    /// to a lower division, open the star shop, watch a rewarded video. Offline, the note asking to
    /// go online is shown to a player that never reached the server.
    /// </summary>
    public class MainMenuUIController : UIWithVoluntaryAdsControllerBase
    {
        private readonly IMainMenuUI _mainMenuUI;
        private readonly IMainMenuUISwitcher _mainMenuUISwitcher;
        private readonly ITaskedGameServiceClient _taskedGameServiceClient;
        private readonly IPlayerDataService _playerDataService;
        private readonly IDivisionDataService _divisionDataService;
        private readonly SceneSwitcher _sceneSwitcher;
        /// <summary>
        /// Both this field and _player are null until the first startup result; only SetPlayer
        /// assigns them.
        /// </summary>
        private IList<Division> _divisions;
        private Player _player;

        public MainMenuUIController(IMainMenuUI mainMenuUI,
            IMainMenuUISwitcher mainMenuUISwitcher,
            ITaskedGameServiceClient taskedGameServiceClient,
            IPlayerDataService playerDataService,
            IDivisionDataService divisionDataService,
            SceneSwitcher sceneSwitcher,
            IStarShop starShop,
            VoluntaryAdManager voluntaryAdManager) : base(voluntaryAdManager)
        {
            _mainMenuUI = mainMenuUI;
            _mainMenuUISwitcher = mainMenuUISwitcher;
            _taskedGameServiceClient = taskedGameServiceClient;
            _playerDataService = playerDataService;
            _divisionDataService = divisionDataService;
            _sceneSwitcher = sceneSwitcher;

            // The menu UI is also handed to the base class as its voluntary-ads UI.
            UIWithVoluntaryAds = mainMenuUI;

            _mainMenuUI.DivisionSelected += OnDivisionSelected;
            _mainMenuUI.UnlockPractiseModeRequested += OnUnlockPractiseModeRequested;
            _mainMenuUI.DropToLowerDivisionRequested += OnDropToLowerDivisionRequested;
            _mainMenuUI.ShowStarShopRequested += OnShowStarShopRequested;
            _mainMenuUI.Enabled += OnEnabled;

            _taskedGameServiceClient.StartupDataLoaded += OnStartupDataLoaded;
            _taskedGameServiceClient.DroppingPlayerToDivisionFinished += OnDroppingPlayerToDivisionFinished;

            // The stars are saved as soon as a purchase succeeds, because they are kept only on
            // the device.
            starShop.ProductPurchasedSuccessfully += OnStarsBought;
        }

        /// <summary>
        /// Null until startup data has been handled once.
        /// </summary>
        protected override Player Player => _player;

        public void BeginLoadStartupData()
        {
            _mainMenuUISwitcher.SwitchToPlanetUI();
            // The id is -1 for a player created offline. The result comes back through
            // OnStartupDataLoaded.
            _taskedGameServiceClient.BeginLoadStartupData(_playerDataService.GetPlayer().Id);
        }

        void OnStartupDataLoaded(object sender, StartupDataLoadedEventArgs e)
        {
            if (e.Succeeded)
            {
                var startupData = e.StartupData;
                // The local player is read before the save below overwrites it, so its division
                // can still be compared with the server's.
                var localPlayer = _playerDataService.GetPlayer();
                var player = startupData.Player;
                // The merge must happen before the save; otherwise the server's player would
                // replace the device-only fields.
                CopyLocalOnlyData(localPlayer, player, startupData.AllDivisions);
                SetPlayer(startupData.AllDivisions, player);
                _playerDataService.SavePlayer(player);
                _mainMenuUI.SetStartupDataWhenOnline(_divisions, player, GetDivisionChangingStatus(localPlayer.Division, player.Division));
            }
            else
            {
                // Offline, the saved player and the locally stored divisions are used unchanged.
                SetPlayer(_divisionDataService.GetAllLocalDivisions(), _playerDataService.GetPlayer());
                // An id of -1 marks a player that was created without reaching the server.
                if (_player.Id == LoginUIController.OfflinePlayerId)
                {
                    _mainMenuUI.SetStartupDataWhenOfflineWithNote(_divisions, _player);
                }
                else
                {
                    _mainMenuUI.SetStartupDataWhenOfflineWithoutNote(_divisions, _player);
                }
            }

            ShowAdButtonIfAllowed();
        }

        /// <summary>
        /// Stars, money, upgrades and practise divisions are kept on the device only; the server's
        /// player brings the rest.
        /// </summary>
        private static void CopyLocalOnlyData(Player localPlayer, Player player, IList<Division> divisions)
        {
            player.Money = localPlayer.Money;
            player.Stars = localPlayer.Stars;
            player.HasEarnedMoneyFromRace = localPlayer.HasEarnedMoneyFromRace;
            player.UpgradingStatus = localPlayer.UpgradingStatus;
            // Practise divisions are rebuilt from the freshly loaded list, so the player refers to
            // that list's objects. The local lists' Contains decides which divisions are kept.
            player.SetPractiseDivisions(divisions.Where(localPlayer.PractiseDivisions.Contains));
            player.AlreadyPractisedDivisions = divisions.Where(localPlayer.AlreadyPractisedDivisions.Contains).ToList();
        }

        private static DivisionChangingStatus GetDivisionChangingStatus(Division localDivision, Division division)
        {
            // A local player without a division counts as unchanged, as does an equal id.
            if (localDivision == null || localDivision.Id == division.Id)
            {
                return DivisionChangingStatus.Unchanged;
            }

            // For example, local id 3 and server id 4 give Advanced; local id 5 and server id 3
            // give Dropped.
            return division.Id > localDivision.Id ? DivisionChangingStatus.Advanced : DivisionChangingStatus.Dropped;
        }

        private void SetPlayer(IList<Division> divisions, Player player)
        {
            // Unhooking the previous player stops a replaced player from still reaching
            // OnPlayerStarsChanged. It also keeps a repeated player object from being subscribed
            // twice.
            if (_player != null)
            {
                _player.StarsChanged -= OnPlayerStarsChanged;
            }

            _divisions = divisions;
            _player = player;
            _player.StarsChanged += OnPlayerStarsChanged;
            // Frame updates such as the division share countdown read the current player from
            // here.
            StaticGameDataContainer.Player = player;
        }

        void OnDivisionSelected(object sender, DivisionEventArgs e)
        {
            _sceneSwitcher.SwitchToGameScene(e.Division);
        }

        void OnUnlockPractiseModeRequested(object sender, DivisionEventArgs e)
        {
            // For example, with a price of 5 and 3 stars, the player goes to the star shop and
            // nothing is deducted.
            if (_player.Stars < e.Division.PractiseModePrice)
            {
                _mainMenuUISwitcher.SwitchToStarShopUI();
                return;
            }

            _player.Stars -= e.Division.PractiseModePrice;
            _player.AddPractiseDivision(e.Division);
            // This is saved at once, since stars and practise divisions live only on the device.
            _playerDataService.SavePlayer(_player);
        }

        void OnDropToLowerDivisionRequested(object sender, DivisionEventArgs e)
        {
            // The result arrives in OnDroppingPlayerToDivisionFinished.
            _taskedGameServiceClient.BeginDropPlayerToDivision(_player, e.Division);
        }

        void OnDroppingPlayerToDivisionFinished(object sender, RemoteServiceOperationFinishedArgs e)
        {
            if (e.Succeeded)
            {
                // After success the whole startup data is reloaded, so the menu shows the division
                // the server now holds.
                BeginLoadStartupData();
            }
            else
            {
                // After failure the current data stays on screen, with the note asking the player
                // to go online.
                _mainMenuUI.SetStartupDataWhenOfflineWithNote(_divisions, _player);
            }
        }

        void OnShowStarShopRequested(object sender, EventArgs e)
        {
            _mainMenuUISwitcher.SwitchToStarShopUI();
        }

        void OnStarsBought(object sender, StarShopProductEventArgs e)
        {
            _playerDataService.SavePlayer(_player);
        }

        void OnEnabled(object sender, EventArgs e)
        {
            // Enabled can fire before any startup data has arrived, and then there is no player to
            // show.
            if (_player != null)
            {
                SetCurrentStars(_player.Stars);
                ShowAdButtonIfAllowed();
            }
        }
    }
}
