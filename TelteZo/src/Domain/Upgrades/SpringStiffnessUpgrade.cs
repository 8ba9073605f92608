/*
 * Upgrade type 4: applying a level sets the maximum spring stiffness component level to its value.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class SpringStiffnessUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 4;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.MaxSpringStiffness = Value;
        }
    }
}
