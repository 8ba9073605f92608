/*
 * Upgrade type 2: applying a level sets the wheel grip component level to its value.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class WheelGripUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 2;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.WheelGrip = Value;
        }
    }
}
