/*
 * Rover shop screen with ads and star count: raises back and star-shop requests and receives the
 * player's money.
 */
namespace TelteZo.App.Game.Upgrades.UIInterfaces
{
    using System;
    using TelteZo.App.Shared.UI;
    using TelteZo.CoreObjects.Players;

    public interface IRoverShopUI : IUIWithVoluntaryAds
    {
        event EventHandler NavigateBackRequested;
        event EventHandler ShowStarShopRequested;

        void SetMoney(Money money);
    }
}
