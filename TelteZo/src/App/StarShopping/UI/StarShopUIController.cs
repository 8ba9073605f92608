/*
 * Mediates between the star shop view and the store logic. UI requests go to the shop or the view
 * switcher. Shop events come back as a product list, an animated star count after a purchase, or
 * an error message. Star values are read from the static game data player.
 */
using System;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.UI;
using TelteZo.CoreObjects.Players;
using StarShopProduct = TelteZo.App.StarShopping.StarShopProduct;

namespace TelteZo.App.StarShopping.UI
{
    public class StarShopUIController : UIWithStarCountBaseController
    {
        private readonly IStarShopUI _starShopUI;
        private readonly IStarShop _starShop;
        private readonly IStarShopUISwitcher _starShopUISwitcher;

        public StarShopUIController(IStarShopUI starShopUI, IStarShopUISwitcher starShopUISwitcher, IStarShop starShop)
        {
            _starShopUI = starShopUI;
            _starShopUISwitcher = starShopUISwitcher;
            _starShop = starShop;

            // All subscriptions happen in the constructor, so the shop's initialized event reaches
            // this controller only if it exists before initialization finishes.
            _starShopUI.NavigateBackRequested += OnNavigateBackRequested;
            _starShopUI.BuyProductRequested += OnBuyProductRequested;
            _starShopUI.Enabled += OnEnabled;

            _starShop.StarShopInitialized += OnStarShopInitialized;
            _starShop.ProductPurchasedSuccessfully += OnStarShopProductPurchased;
            _starShop.ErrorOccured += OnStarShopErrorOccured;
        }


        void OnEnabled(object sender, EventArgs e)
        {
            var player = GetPlayer();
            if (player != null)
            {
                // Entering the shop shows the current count without animation; with no loaded
                // player the count is not touched and only the analytics event is recorded.
                SetCurrentStars(player.Stars);
            }
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Star shop visit");
        }


        void OnStarShopProductPurchased(object sender, StarShopProductEventArgs e)
        {
            var player = GetPlayer();
            // The player is not null-checked here because StarShop raises this event only after
            // checking the same static player for null.
            SetCurrentStarsWithAnimation(player.Stars);
        }


        void OnNavigateBackRequested(object sender, EventArgs args)
        {
            _starShopUISwitcher.HideStarShopUI();
        }


        void OnBuyProductRequested(object sender, StarShopProductEventArgs e)
        {
            _starShop.BuyProduct(e.Product);
        }


        void OnStarShopInitialized(object sender, StarShopInitializedEventArgs e)
        {
            _starShopUI.SetShopProducts(e.AllProducts);
        }


        Player GetPlayer()
        {
            return StaticGameDataContainer.Player;
        }


        void OnStarShopErrorOccured(object sender, StarShopErrorEventArgs e)
        {
            _starShopUI.ShowErrorMessage(e.Message);
        }


        protected override IUIWithStarCount UIWithStarCount => _starShopUI;
    }
}
