using System;
using System.Linq;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Upgrades;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.DataAccess.Shop;
using TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades;

namespace TelteZo.App.Game.Upgrades.Persistence
{
    /// <summary>
    /// Hands out the configured shop in step with the player: bought upgrades carry their stored
    /// start times, those whose wait ended while the game was away raise the player's level of
    /// their type, and the rover's component levels are set from the levels reached.
    /// </summary>
    public class ShopDataServiceWithSyncronizingDecorator : IShopDataService
    {
        private readonly IShopDataService _shopDataService;
        private readonly IPendingUpgradesDataService _pendingUpgradesDataService;
        private readonly IPlayerDataService _playerDataService;
        private readonly Player _player;
        private readonly ComponentLevels _componentLevels;

        public ShopDataServiceWithSyncronizingDecorator(IShopDataService shopDataService,
            IPendingUpgradesDataService pendingUpgradesDataService,
            IPlayerDataService playerDataService,
            Player player,
            ComponentLevels componentLevels)
        {
            _shopDataService = shopDataService;
            _pendingUpgradesDataService = pendingUpgradesDataService;
            _playerDataService = playerDataService;
            _player = player;
            _componentLevels = componentLevels;
        }

        public RoverShop GetRoverShop()
        {
            var roverShop = _shopDataService.GetRoverShop();
            var upgradingStatus = _player.UpgradingStatus;

            var pendingUpgrades = _pendingUpgradesDataService.FilterPendingUpgradesAndSetStartTimes(roverShop.AllUpgrades);

            var finishedUpgrades = pendingUpgrades.Where(u => u.IsFinished(DateTime.UtcNow)).ToList();
            foreach (var upgrade in finishedUpgrades)
            {
                upgradingStatus.SetLevelOfUpgradeType(upgrade.UpgradeTypeIndex, upgrade.Level);
                upgrade.StartTime = null;
                _pendingUpgradesDataService.RemovePendingUpgrade(upgrade);
            }

            if (finishedUpgrades.Any())
            {
                _playerDataService.SavePlayer(_player);
            }

            roverShop.ApplyUpgradingStatus(upgradingStatus, _componentLevels);
            return roverShop;
        }
    }
}
