/*
 * Holds the shop's columns, flattens them into every upgrade level, and applies each level the
 * player has reached to the component levels.
 */
using System.Collections.Generic;
using System.Linq;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class RoverShop
    {
        public RoverShop(List<UpgradeColumn> upgradeColumns)
        {
            UpgradeColumns = upgradeColumns;
        }

        public List<UpgradeColumn> UpgradeColumns { get; }

        public IList<Upgrade> AllUpgrades => UpgradeColumns.SelectMany(c => c.Items).SelectMany(i => i.Upgrades).ToList();

        /// <summary>
        /// Sets each upgraded component level to the value of the player's level of its type.
        /// </summary>
        public void ApplyUpgradingStatus(UpgradingStatus upgradingStatus, ComponentLevels componentLevels)
        {
            // Ascending level order makes the highest reached level of each type apply last and
            // win; e.g. with level 2 reached, level 1 then level 2 is applied.
            foreach (var upgrade in AllUpgrades.Where(u => u.Level <= upgradingStatus.GetLevelOfUpgradeType(u.UpgradeTypeIndex)).OrderBy(u => u.Level))
            {
                upgrade.ApplyTo(componentLevels);
            }
        }
    }
}
