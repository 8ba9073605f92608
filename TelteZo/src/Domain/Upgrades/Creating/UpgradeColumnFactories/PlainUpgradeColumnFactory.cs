using System.Collections.Generic;
using System.Linq;

namespace TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories
{
    /// <summary>
    /// Every level becomes an item of its own, bought in level order, with a counter on the column.
    /// </summary>
    public class PlainUpgradeColumnFactory : IUpgradeColumnFactory
    {
        private readonly string _imageName;

        public PlainUpgradeColumnFactory(string imageName)
        {
            _imageName = imageName;
        }

        public UpgradeColumn Create(IList<UpgradeCollection> upgradeCollections)
        {
            var items = upgradeCollections.SelectMany(c => c.Upgrades).Select(u => new UpgradeCollection(new[] { u })).ToList();
            return new UpgradeColumn(_imageName, true, false, items);
        }
    }
}
