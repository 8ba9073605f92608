using System.Collections.Generic;

namespace TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories
{
    /// <summary>
    /// One item per upgrade type, showing its level out of the type's highest.
    /// </summary>
    public class LeveledUpgradeColumnFactory : IUpgradeColumnFactory
    {
        private readonly string _imageName;

        public LeveledUpgradeColumnFactory(string imageName)
        {
            _imageName = imageName;
        }

        public UpgradeColumn Create(IList<UpgradeCollection> upgradeCollections)
        {
            return new UpgradeColumn(_imageName, false, true, upgradeCollections);
        }
    }
}
