/*
 * Sets up the rover shop once in its constructor. It subscribes to UI, player and star shop events
 * and begins the star shop's initialization. It then instantiates one column per upgrade column of
 * the stored shop, each holding an item and an UpgradeController per upgrade collection, all
 * registered with the UpgradeControllerManager. Buying spends money and starts an upgrade through
 * the manager; skipping spends stars and completes it. Money and star changes refresh every
 * controller through the manager, and a completed upgrade recounts each column's remaining items.
 */
using System;
using System.Linq;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Upgrades.UIInterfaces;
using TelteZo.App.Shared.Ads;
using TelteZo.App.Shared.UI;
using TelteZo.App.StarShopping;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Upgrades;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.DataAccess.Shop;
using UnityEngine;

namespace TelteZo.App.Game.Upgrades.Controllers
{
    /// <summary>
    /// Builds the rover shop's columns and items at scene start and handles its requests: buy an
    /// upgrade with money (its wait starts), skip a wait with stars, back to building, the star
    /// shop, rewarded videos. Money and stars are shown as they change.
    /// </summary>
    public class RoverShopUIController : UIWithVoluntaryAdsControllerBase
    {
        private readonly IRoverShopUI _roverShopUI;
        private readonly IRoverShopUIConfiguration _roverShopUIConfiguration;
        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly UpgradeControllerManager _upgradeControllerManager;
        private readonly IPlayerDataService _playerDataService;
        private readonly IGameAudioPlayer _gameAudioPlayer;
        private readonly Player _player;

        public RoverShopUIController(IRoverShopUI roverShopUI,
            IRoverShopUIConfiguration roverShopUIConfiguration,
            IGameUISwitcher gameUISwitcher,
            IShopDataService shopDataService,
            UpgradeControllerManager upgradeControllerManager,
            IPlayerDataService playerDataService,
            IStarShop starShop,
            IGameAudioPlayer gameAudioPlayer,
            Player player,
            VoluntaryAdManager voluntaryAdManager) : base(voluntaryAdManager)
        {
            _roverShopUI = roverShopUI;
            _roverShopUIConfiguration = roverShopUIConfiguration;
            _gameUISwitcher = gameUISwitcher;
            _upgradeControllerManager = upgradeControllerManager;
            _playerDataService = playerDataService;
            _gameAudioPlayer = gameAudioPlayer;
            _player = player;

            // Gives the voluntary-ads base class the UI it works with.
            UIWithVoluntaryAds = roverShopUI;

            _roverShopUI.Enabled += OnEnabled;
            _roverShopUI.NavigateBackRequested += OnNavigateBackRequested;
            _roverShopUI.ShowStarShopRequested += OnShowStarShopRequested;

            _player.MoneyChanged += OnPlayerMoneyChanged;
            _player.StarsChanged += OnPlayerStarsChanged;
            // Star changes refresh all controllers here. Money changes reach the same handler
            // through OnPlayerMoneyChanged.
            _player.StarsChanged += OnPlayerStarsOrMoneyChanged;

            // The game scene's star shop is opened from here; stars bought in it are kept on the
            // device like the rest of the player.
            starShop.ProductPurchasedSuccessfully += OnStarsBought;
            // Begun at construction, not when the star shop UI is opened.
            starShop.BeginInitialize();

            CreateColumns(shopDataService.GetRoverShop());
        }

        protected override Player Player => _player;

        private void CreateColumns(RoverShop roverShop)
        {
            foreach (var upgradeColumn in roverShop.UpgradeColumns)
            {
                // Each column is a new instance of the configured prefab, placed under the
                // configured parent.
                var columnObject = UnityEngine.Object.Instantiate(_roverShopUIConfiguration.GetUpgradeColumnPrefab(), _roverShopUIConfiguration.GetUpgradeColumnParentTransform());
                var upgradeColumnUI = columnObject.GetComponent<IUpgradeColumnUI>();
                upgradeColumnUI.SetImageName(upgradeColumn.ImageName);
                upgradeColumnUI.ShowCounter = upgradeColumn.ShowCounter;
                // Counts the column's items that are not fully upgraded for the player's current
                // upgrading status.
                upgradeColumnUI.ItemCount = upgradeColumn.Items.Count(i => !i.IsFullyUpgraded(_player.UpgradingStatus));

                // One prefab serves every item of a column, chosen by whether that column's items
                // are leveled.
                var itemPrefab = upgradeColumn.ItemsAreLeveled ? _roverShopUIConfiguration.GetLeveledUpgradeItemPrefab() : _roverShopUIConfiguration.GetUpgradeItemPrefab();
                foreach (var upgradeCollection in upgradeColumn.Items)
                {
                    var upgradeItemUI = UnityEngine.Object.Instantiate(itemPrefab, columnObject.transform).GetComponent<IUpgradeItemUI>();
                    var upgradeController = new UpgradeController(upgradeCollection, upgradeItemUI, _player);
                    // The lambdas capture this item's controller, so each item's buttons act on
                    // its own upgrade.
                    upgradeItemUI.BuyItemRequested += (sender, args) => BuyUpgrade(upgradeController);
                    upgradeItemUI.SkipWaitingRequested += (sender, args) => SkipWaiting(upgradeController);
                    _upgradeControllerManager.AddUpgradeController(upgradeController);
                }

                // One handler per column is added to the manager. A completed upgrade therefore
                // recounts every column with the same rule used at creation.
                _upgradeControllerManager.UpgradeCompleted += (sender, args) => upgradeColumnUI.ItemCount = upgradeColumn.Items.Count(i => !i.IsFullyUpgraded(_player.UpgradingStatus));
            }
        }

        private void BuyUpgrade(UpgradeController upgradeController)
        {
            // CanBuy decides; when it returns false the request is dropped without feedback.
            if (!upgradeController.CanBuy()) return;

            var upgrade = upgradeController.NextUpgrade;
            // The price is taken before the manager starts the upgrade.
            _player.Money -= new Money(upgrade.Price);
            _upgradeControllerManager.StartUpgrade(upgrade);
        }

        private void SkipWaiting(UpgradeController upgradeController)
        {
            // Uses the current UTC time, so whether the wait can be skipped depends on the moment
            // of the request.
            if (!upgradeController.CanSkipWaiting(DateTime.UtcNow)) return;

            var upgrade = upgradeController.NextUpgrade;
            _player.Stars -= upgrade.StarPrice;
            _gameAudioPlayer.PlayConsumeStarSound();
            _upgradeControllerManager.CompleteUpgrade(upgrade);
        }

        void OnEnabled(object sender, EventArgs e)
        {
            // Each enable pushes the current money and stars and refreshes every controller.
            _roverShopUI.SetMoney(_player.Money);
            SetCurrentStars(_player.Stars);
            _upgradeControllerManager.RefreshAll();
            ShowAdButtonIfAllowed();
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Rover shop visit");
        }

        void OnPlayerMoneyChanged(object sender, EventArgs e)
        {
            _roverShopUI.SetMoney(_player.Money);
            // After updating the shown amount, money changes share the refresh of all controllers
            // with star changes.
            OnPlayerStarsOrMoneyChanged(sender, e);
        }

        void OnPlayerStarsOrMoneyChanged(object sender, EventArgs e)
        {
            _upgradeControllerManager.RefreshAll();
        }

        void OnNavigateBackRequested(object sender, EventArgs e)
        {
            _gameUISwitcher.SwitchToBuildingUI();
        }

        void OnShowStarShopRequested(object sender, EventArgs e)
        {
            _gameUISwitcher.SwitchToStarShopUI();
        }

        void OnStarsBought(object sender, StarShopProductEventArgs e)
        {
            // Only saves the player on the device; the event's arguments are not used.
            _playerDataService.SavePlayer(_player);
        }
    }
}
