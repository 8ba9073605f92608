using System.Collections.Generic;

namespace TelteZo.Domain.Upgrades
{
    /// <summary>
    /// One column of the rover shop; each item is an upgrade collection: a leveled item holds every
    /// level of its type, a plain item one level.
    /// </summary>
    public class UpgradeColumn
    {
        public UpgradeColumn(string imageName, bool showCounter, bool itemsAreLeveled, IList<UpgradeCollection> items)
        {
            ImageName = imageName;
            ShowCounter = showCounter;
            ItemsAreLeveled = itemsAreLeveled;
            Items = items;
        }

        public string ImageName { get; }

        public bool ShowCounter { get; }

        public bool ItemsAreLeveled { get; }

        public IList<UpgradeCollection> Items { get; }
    }
}
