/*
 * Upgrade type 3: applying a level sets the motor's total torque component level to its value.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    public class MotorTorqueUpgrade : Upgrade
    {
        public override int UpgradeTypeIndex => 3;

        public override void ApplyTo(ComponentLevels componentLevels)
        {
            componentLevels.MotorTotalTorque = Value;
        }
    }
}
