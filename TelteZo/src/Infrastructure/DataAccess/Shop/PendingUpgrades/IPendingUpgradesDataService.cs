/*
 * Tracks pending upgrades by adding them without duplicates, removing them, filtering a list down
 * to the pending ones while setting their start times, and returning an upgrade's start time.
 */
using TelteZo.Domain.Upgrades;
using System;
using System.Collections.Generic;

namespace TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades
{
    public interface IPendingUpgradesDataService
    {
        void AddPendingUpgradeIfNotExists(Upgrade upgrade);
        IList<Upgrade> FilterPendingUpgradesAndSetStartTimes(IList<Upgrade> upgrades);
        void RemovePendingUpgrade(Upgrade upgrade);

        /// <summary>
        /// Nullable, so callers must handle an upgrade that has no start time.
        /// </summary>
        DateTime? GetStartTimeOfPendingUpgrade(Upgrade upgrade);
    }
}
