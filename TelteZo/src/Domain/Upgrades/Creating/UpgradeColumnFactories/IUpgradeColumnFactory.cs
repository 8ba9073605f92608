/*
 * Builds a single upgrade column from a list of upgrade collections.
 */
using System.Collections.Generic;

namespace TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories
{
    public interface IUpgradeColumnFactory
    {
        UpgradeColumn Create(IList<UpgradeCollection> upgradeCollections);
    }
}
