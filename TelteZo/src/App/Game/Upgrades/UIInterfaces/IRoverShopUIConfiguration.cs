/*
 * Supplies the rover shop layout: a parent transform for columns, and prefabs for columns, plain
 * items and leveled items.
 */
namespace TelteZo.App.Game.Upgrades.UIInterfaces
{
    using UnityEngine;

    public interface IRoverShopUIConfiguration
    {
        Transform GetUpgradeColumnParentTransform();
        GameObject GetUpgradeColumnPrefab();
        GameObject GetUpgradeItemPrefab();
        GameObject GetLeveledUpgradeItemPrefab();
    }
}
