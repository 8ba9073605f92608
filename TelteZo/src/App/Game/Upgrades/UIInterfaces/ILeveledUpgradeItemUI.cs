/*
 * Upgrade item UI that also displays a current level against a maximum level.
 */
namespace TelteZo.App.Game.Upgrades.UIInterfaces
{
    public interface ILeveledUpgradeItemUI : IUpgradeItemUI
    {
        void SetLevel(int level, int maxLevel);
    }
}
