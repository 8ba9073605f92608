/*
 * One upgrade item display: raises buy and skip-waiting requests and receives its state, remaining
 * time, title, money and star prices, buy and skip availability, or a full state. IsEnabled is a
 * method here, not a property.
 */
namespace TelteZo.App.Game.Upgrades.UIInterfaces
{
    using System;
    using TelteZo.CoreObjects.Players;
    using TelteZo.Domain.Upgrades;

    public interface IUpgradeItemUI
    {
        event EventHandler BuyItemRequested;
        event EventHandler SkipWaitingRequested;

        void SetState(UpgradeState state);
        void SetRemainingTime(TimeSpan remainingTime);
        void SetTitle(string title);
        void SetPrice(Money price);
        void SetStarPrice(int starPrice);
        void SetCanBuyItem(bool canBuyItem);
        void SetCanSkipWaiting(bool canSkipWaiting);
        void SetToFullState();
        bool IsEnabled();
    }
}
