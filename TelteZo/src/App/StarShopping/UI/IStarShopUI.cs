/*
 * Star shop screen: the caller supplies products and error messages, and the screen raises back
 * navigation and buy requests carrying the chosen product.
 */
namespace TelteZo.App.StarShopping.UI
{
    using System;
    using System.Collections.Generic;
    using TelteZo.App.Shared.UI;

    public interface IStarShopUI : IUIWithStarCount
    {
        event EventHandler NavigateBackRequested;
        event EventHandler<StarShopProductEventArgs> BuyProductRequested;
        void SetShopProducts(IList<StarShopProduct> products);
        void ShowErrorMessage(string message);
    }
}
