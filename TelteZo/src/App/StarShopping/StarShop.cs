/*
 * Connects the game's star packages to Unity in-app purchasing and turns completed purchases into
 * stars. BeginInitialize registers every configured product id as a consumable, with this object
 * as the store listener. The service later calls OnInitialized, which builds the shop products and
 * raises StarShopInitialized, or OnInitializeFailed, which raises ErrorOccured. BuyProduct needs
 * that initialization, and ProcessPurchase, called by the service, adds stars to the current
 * player and disables involuntary ads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Shared.Ads;
using TelteZo.App.Shared.Startup;
using UnityEngine.Purchasing;
using Object = System.Object;

namespace TelteZo.App.StarShopping
{
    public class StarShop : IStoreListener, IStarShop
    {
        private readonly StarShopConfiguration _starShopConfiguration;
        private readonly InvoluntaryAdManager _involuntaryAdManager;
        private IStoreController _storeController;
        private IList<StarShopProduct> _starShopProducts;


        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler<StarShopInitializedEventArgs> StarShopInitialized = (a, b) => { };
        public event EventHandler<StarShopProductEventArgs> ProductPurchasedSuccessfully = (a, b) => { };
        public event EventHandler<StarShopErrorEventArgs> ErrorOccured = (a, b) => { };


        public StarShop(StarShopConfiguration starShopConfiguration, InvoluntaryAdManager involuntaryAdManager)
        {
            _starShopConfiguration = starShopConfiguration;
            _involuntaryAdManager = involuntaryAdManager;
        }


        public void BeginInitialize()
        {
            // Setup is skipped once a store controller exists.
            if (!IsInitialized())
            {
                var module = StandardPurchasingModule.Instance();
                var builder = ConfigurationBuilder.Instance(module);

                foreach (var productId in _starShopConfiguration.GetAllProductIds)
                {
                    builder.AddProduct(productId, ProductType.Consumable);
                }

                UnityPurchasing.Initialize(this, builder);
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            var unityProducts = _storeController.products.all.ToList();
            _starShopProducts = _starShopConfiguration.GetStarShopProducts(unityProducts);
            var args = new StarShopInitializedEventArgs(_starShopProducts);
            StarShopInitialized(this, args);
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            string message;
            // Only the device-level purchasing block gets its own message; every other failure
            // reason shares a generic one.
            if (error == InitializationFailureReason.PurchasingUnavailable)
            {
                message = "Please enable In-App Purchases in device settings";
            }
            else
            {
                message = "An error occured during the initialization of products";
            }
            InvokeErrorOccured(message);
        }


        public void BuyProduct(StarShopProduct starShopProduct)
        {
            // Before initialization, or when the store does not know the id or cannot sell the
            // product, the request is ignored and ErrorOccured is not raised.
            if (IsInitialized())
            {
                Product product = _storeController.products.WithID(starShopProduct.ProductId);

                if (product != null && product.availableToPurchase)
                {
                    _storeController.InitiatePurchase(product);
                }
            }
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var idOfPurchasedProduct = args.purchasedProduct.definition.id;
            // Matches the purchased id against the products built in OnInitialized; an id with no
            // match grants nothing.
            var productDefinition = _starShopProducts.FirstOrDefault(p => p.ProductId == idOfPurchasedProduct);
            if(productDefinition != null)
            {
                ExecutePurchase(productDefinition);
            }
            // Complete marks the transaction finished with the store, even when the id had no
            // match or no player was loaded.
            return PurchaseProcessingResult.Complete;
        }


        private void ExecutePurchase(StarShopProduct starShopProduct)
        {
            // Stars and the success event depend on a loaded player, but involuntary ads are
            // disabled for every matched purchase.
            var player = StaticGameDataContainer.Player;
            if (player != null)
            {
                player.Stars += starShopProduct.StarCount;
                ProductPurchasedSuccessfully(this, new StarShopProductEventArgs(starShopProduct));
            }
            _involuntaryAdManager.DisableInvoluntaryAds();
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            InvokeErrorOccured("An error occured during the purchase");
        }


        private bool IsInitialized()
        {
            return _storeController != null;
        }


        private void InvokeErrorOccured(string message)
        {
            ErrorOccured(this, new StarShopErrorEventArgs(message));
        }
    }
}
