using System;
using TelteZo.App.Game.Upgrades.UIInterfaces;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Upgrades;

namespace TelteZo.App.Game.Upgrades.Controllers
{
    /// <summary>
    /// One item of the rover shop: the upgrade it offers now and how its UI shows it.
    /// </summary>
    public class UpgradeController
    {
        private readonly UpgradeCollection _upgradeCollection;
        private readonly IUpgradeItemUI _upgradeItemUI;
        private readonly Player _player;

        public UpgradeController(UpgradeCollection upgradeCollection, IUpgradeItemUI upgradeItemUI, Player player)
        {
            _upgradeCollection = upgradeCollection;
            _upgradeItemUI = upgradeItemUI;
            _player = player;
        }

        public IUpgradeItemUI UpgradeItemUI => _upgradeItemUI;

        /// <summary>
        /// The level above the player's level of the type; null when this item holds no such level
        /// (it is full, or an item of a lower level comes first).
        /// </summary>
        public Upgrade NextUpgrade => _upgradeCollection.GetNextUpgrade(_player.UpgradingStatus);

        public bool IsFullyUpgraded => _upgradeCollection.IsFullyUpgraded(_player.UpgradingStatus);

        public bool CanBuy() => NextUpgrade is Upgrade next && next.StartTime == null && _player.Money >= new Money(next.Price);

        public bool CanSkipWaiting(DateTime utcNow) => NextUpgrade is Upgrade next && next.GetState(utcNow) == UpgradeState.Upgrading && _player.Stars >= next.StarPrice;

        public void Refresh(DateTime utcNow)
        {
            var leveledUpgradeItemUI = _upgradeItemUI as ILeveledUpgradeItemUI;
            if (leveledUpgradeItemUI != null)
            {
                leveledUpgradeItemUI.SetLevel(_upgradeCollection.GetCurrentLevel(_player.UpgradingStatus), _upgradeCollection.MaxLevel);
            }

            if (IsFullyUpgraded)
            {
                _upgradeItemUI.SetToFullState();
                return;
            }

            var shownUpgrade = NextUpgrade ?? _upgradeCollection.Upgrades[0];
            var state = shownUpgrade.GetState(utcNow);

            _upgradeItemUI.SetState(state);
            _upgradeItemUI.SetTitle(shownUpgrade.Title);
            _upgradeItemUI.SetPrice(new Money(shownUpgrade.Price));
            _upgradeItemUI.SetStarPrice(shownUpgrade.StarPrice);
            _upgradeItemUI.SetRemainingTime(shownUpgrade.GetRemainingTime(utcNow));
            _upgradeItemUI.SetCanBuyItem(CanBuy());
            _upgradeItemUI.SetCanSkipWaiting(CanSkipWaiting(utcNow));
        }
    }
}
