/*
 * Switches the game's active UI among building, driving, results, rover shop, division info and
 * gallery, plus the inherited star shop switches.
 */
namespace TelteZo.App.Game.Common.UI
{
    using TelteZo.App.StarShopping.UI;

    public interface IGameUISwitcher : IStarShopUISwitcher
    {
        void SwitchToBuildingUI();
        void SwitchToDrivingUI();
        void SwitchToResultsUI();
        void SwitchToRoverShopUI();
        void SwitchToDivisionInfoUI();
        void SwitchToRoverGalleryUI();
    }
}
