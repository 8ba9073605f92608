/*
 * Upgrade column display: an image set by path, an optional counter and an item count.
 */
namespace TelteZo.App.Game.Upgrades.UIInterfaces
{
    public interface IUpgradeColumnUI
    {
        void SetImageName(string path);
        bool ShowCounter { set; }
        int ItemCount { set; }
    }
}
