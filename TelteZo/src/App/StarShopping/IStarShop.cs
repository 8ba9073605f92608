/*
 * Star shop service: BeginInitialize reports through StarShopInitialized, BuyProduct reports
 * success through ProductPurchasedSuccessfully, and errors arrive via ErrorOccured.
 */
namespace TelteZo.App.StarShopping
{
    using System;

    public interface IStarShop
    {
        event EventHandler<StarShopInitializedEventArgs> StarShopInitialized;
        event EventHandler<StarShopProductEventArgs> ProductPurchasedSuccessfully;
        event EventHandler<StarShopErrorEventArgs> ErrorOccured;

        void BeginInitialize();
        void BuyProduct(StarShopProduct starShopProduct);
    }
}
