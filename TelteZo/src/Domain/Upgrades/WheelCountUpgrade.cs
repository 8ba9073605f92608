/*
 * Upgrade type 0: applying a level sets the maximum wheel count to its value, truncated to an
 * integer.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class WheelCountUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 0;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.MaxWheelCount = (int)Value;
        }
    }
}
