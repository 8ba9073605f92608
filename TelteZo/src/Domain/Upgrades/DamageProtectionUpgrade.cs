/*
 * Upgrade type 5: applying a level sets the damage protection component level to its value.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class DamageProtectionUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 5;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.DamageProtection = Value;
        }
    }
}
