/*
 * Lists the four shop columns in order, each pairing a column factory and its image name with the
 * upgrade types whose collections it receives.
 */
using System.Collections.Generic;
using TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories;

namespace TelteZo.Domain.Upgrades.Creating.Configuration
{
    /// <summary>
    /// Wheels and springs are bought one by one; the other upgrades go up level by level.
    /// </summary>
    public class ShopConfiguration : IShopConfiguration
    {
        /// <summary>
        /// Wheels and springs use a plain factory with one type each, so every level is its own
        /// item; motor and body each take two types through a leveled factory.
        /// </summary>
        public List<UpgradeColumnConfiguration> UpgradeColumnConfigurations { get; } = new List<UpgradeColumnConfiguration>
        {
            new UpgradeColumnConfiguration(new PlainUpgradeColumnFactory("UpgradeColumns/Wheels"), typeof(WheelCountUpgrade)),
            new UpgradeColumnConfiguration(new PlainUpgradeColumnFactory("UpgradeColumns/Springs"), typeof(SpringCountUpgrade)),
            new UpgradeColumnConfiguration(new LeveledUpgradeColumnFactory("UpgradeColumns/Motor"), typeof(MotorTorqueUpgrade), typeof(WheelGripUpgrade)),
            new UpgradeColumnConfiguration(new LeveledUpgradeColumnFactory("UpgradeColumns/Body"), typeof(SpringStiffnessUpgrade), typeof(DamageProtectionUpgrade))
        };
    }
}
