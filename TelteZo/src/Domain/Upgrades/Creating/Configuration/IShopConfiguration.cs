/*
 * Supplies the shop setup as a list of upgrade column configurations.
 */
using System.Collections.Generic;

namespace TelteZo.Domain.Upgrades.Creating.Configuration
{
    public interface IShopConfiguration
    {
        List<UpgradeColumnConfiguration> UpgradeColumnConfigurations { get; }
    }
}
