/*
 * Upgrade type 1: applying a level sets the maximum spring count to its value, truncated to an
 * integer.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class SpringCountUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 1;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.MaxSpringCount = (int)Value;
        }
    }
}
