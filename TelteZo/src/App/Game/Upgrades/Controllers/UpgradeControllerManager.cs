using System;
using System.Collections.Generic;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Upgrades;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades;

namespace TelteZo.App.Game.Upgrades.Controllers
{
    /// <summary>
    /// Runs the waits of bought upgrades each frame, whether the shop is shown or not: a visible
    /// item shows its remaining time, and an upgrade whose wait is over is completed.
    /// </summary>
    public class UpgradeControllerManager : IUpdatable
    {
        private readonly List<UpgradeController> _upgradeControllers = new List<UpgradeController>();
        private readonly Player _player;
        private readonly ComponentLevels _componentLevels;
        private readonly IPendingUpgradesDataService _pendingUpgradesDataService;
        private readonly IPlayerDataService _playerDataService;

        public UpgradeControllerManager(Player player,
            ComponentLevels componentLevels,
            IPendingUpgradesDataService pendingUpgradesDataService,
            IPlayerDataService playerDataService)
        {
            _player = player;
            _componentLevels = componentLevels;
            _pendingUpgradesDataService = pendingUpgradesDataService;
            _playerDataService = playerDataService;
        }

        public event EventHandler UpgradeCompleted = delegate { };

        public void AddUpgradeController(UpgradeController upgradeController)
        {
            _upgradeControllers.Add(upgradeController);
            upgradeController.Refresh(DateTime.UtcNow);
        }

        public void Update()
        {
            var utcNow = DateTime.UtcNow;
            foreach (var upgradeController in _upgradeControllers)
            {
                var upgrade = upgradeController.NextUpgrade;
                if (upgrade == null || upgrade.StartTime == null) continue;

                if (upgrade.IsFinished(utcNow))
                {
                    CompleteUpgrade(upgrade);
                }
                else if (upgradeController.UpgradeItemUI.IsEnabled())
                {
                    upgradeController.UpgradeItemUI.SetRemainingTime(upgrade.GetRemainingTime(utcNow));
                }
            }
        }

        /// <summary>
        /// Starts the wait of a bought upgrade; the start time is stored so the wait goes on after
        /// a restart.
        /// </summary>
        public void StartUpgrade(Upgrade upgrade)
        {
            upgrade.StartTime = DateTime.UtcNow;
            _pendingUpgradesDataService.AddPendingUpgradeIfNotExists(upgrade);
            _playerDataService.SavePlayer(_player);
            RefreshAll();
        }

        /// <summary>
        /// The player reaches the upgrade's level and the rover gets its value.
        /// </summary>
        public void CompleteUpgrade(Upgrade upgrade)
        {
            _player.UpgradingStatus.SetLevelOfUpgradeType(upgrade.UpgradeTypeIndex, upgrade.Level);
            upgrade.StartTime = null;
            _pendingUpgradesDataService.RemovePendingUpgrade(upgrade);
            upgrade.ApplyTo(_componentLevels);
            _playerDataService.SavePlayer(_player);
            RefreshAll();
            UpgradeCompleted(this, EventArgs.Empty);
        }

        public void RefreshAll()
        {
            var utcNow = DateTime.UtcNow;
            foreach (var upgradeController in _upgradeControllers)
            {
                upgradeController.Refresh(utcNow);
            }
        }
    }
}
