/*
 * Hides the star shop UI or switches to it.
 */
namespace TelteZo.App.StarShopping.UI
{
    public interface IStarShopUISwitcher
    {
        void HideStarShopUI();
        void SwitchToStarShopUI();
    }
}
