/*
 * One SQLite row per started upgrade, identified by its type index and level and holding its start
 * time.
 */
using System;
using TelteZo.Domain.Upgrades;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades
{
    public class PendingUpgrade
    {
        public PendingUpgrade()
        {
        }

        public PendingUpgrade(Upgrade upgrade)
        {
            UpgradeTypeIndex = upgrade.UpgradeTypeIndex;
            Level = upgrade.Level;
            StartTime = upgrade.StartTime;
        }

        /// <summary>
        /// SQLite assigns this Id on insert. MatchesToUpgrade ignores both Id and StartTime.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public int UpgradeTypeIndex { get; set; }

        public int Level { get; set; }

        public DateTime? StartTime { get; set; }

        public bool MatchesToUpgrade(Upgrade upgrade)
        {
            return UpgradeTypeIndex == upgrade.UpgradeTypeIndex && Level == upgrade.Level;
        }
    }
}
