/*
 * Maps upgrade type indexes to levels and treats unknown types as level 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TelteZo.CoreObjects.Players
{
    public class UpgradingStatus
    {
        /// <summary>
        /// The attribute makes Newtonsoft.Json serialize this private field.
        /// </summary>
        [JsonProperty] 
        private readonly Dictionary<int, int> _upgradeLevelsByTypeIndexes;

        public UpgradingStatus()
        {
            _upgradeLevelsByTypeIndexes = new Dictionary<int, int>();
        }

        public int GetLevelOfUpgradeType(int upgradeTypeIndex)
        {
            if (_upgradeLevelsByTypeIndexes.ContainsKey(upgradeTypeIndex))
            {
                return _upgradeLevelsByTypeIndexes[upgradeTypeIndex];
            }

            return 0;
        }

        public void SetLevelOfUpgradeType(int upgradeTypeIndex, int level)
        {
            // Adds the entry, or overwrites the existing level for that index.
            _upgradeLevelsByTypeIndexes[upgradeTypeIndex] = level;
        }
    }
}
