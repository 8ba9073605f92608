using System;
using System.Collections.Generic;
using TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories;

namespace TelteZo.Domain.Upgrades.Creating.Configuration
{
    /// <summary>
    /// The upgrade types of one shop column, in the order the factory receives their collections.
    /// </summary>
    public class UpgradeColumnConfiguration
    {
        public UpgradeColumnConfiguration(IUpgradeColumnFactory columnFactory, params Type[] upgradeTypes)
        {
            ColumnFactory = columnFactory;
            UpgradeTypes = upgradeTypes;
        }

        public IList<Type> UpgradeTypes { get; }

        public IUpgradeColumnFactory ColumnFactory { get; }
    }
}
