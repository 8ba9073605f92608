using System.Collections.Generic;
using System.Linq;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    /// <summary>
    /// Levels of one upgrade type, lowest first; the player's level of the type is kept in its
    /// UpgradingStatus.
    /// </summary>
    public class UpgradeCollection
    {
        public UpgradeCollection(IEnumerable<Upgrade> upgrades)
        {
            Upgrades = upgrades.OrderBy(u => u.Level).ToList();
        }

        public IList<Upgrade> Upgrades { get; }

        public int UpgradeTypeIndex => Upgrades[0].UpgradeTypeIndex;

        public int MaxLevel => Upgrades.Max(u => u.Level);

        public int GetCurrentLevel(UpgradingStatus upgradingStatus)
        {
            return upgradingStatus.GetLevelOfUpgradeType(UpgradeTypeIndex);
        }

        /// <summary>
        /// The upgrade one level above the player's; null when this collection holds no such level.
        /// </summary>
        public Upgrade GetNextUpgrade(UpgradingStatus upgradingStatus)
        {
            return Upgrades.FirstOrDefault(u => u.Level == GetCurrentLevel(upgradingStatus) + 1);
        }

        public bool IsFullyUpgraded(UpgradingStatus upgradingStatus)
        {
            return GetCurrentLevel(upgradingStatus) >= MaxLevel;
        }
    }
}
