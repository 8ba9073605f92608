/*
 * Holds the fixed list of star packages and merges it with product data from the store.
 * GetAllProductIds feeds product registration. GetStarShopProducts later pairs each product the
 * store returns with its entry by id, adding the store's localized price text to the entry's
 * title, star count and image name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace TelteZo.App.StarShopping
{
    public class StarShopConfiguration
    {
        public StarShopConfiguration() { }


        private readonly List<StarShopProductConfiguration> _productConfigurations = new List<StarShopProductConfiguration>
                                                                                         {
                                                                                             new StarShopProductConfiguration("10_stars", "10 stars", 10, "stars1"),
                                                                                             new StarShopProductConfiguration("30_stars", "30 stars", 30, "stars2"),
                                                                                             new StarShopProductConfiguration("100_stars", "100 stars", 100, "stars3")
                                                                                         };



        public IList<string> GetAllProductIds
        {
            get
            {
                // Builds a new list on every read, in configuration order.
                return _productConfigurations.Select(c => c.Id).ToList();
            }
        }


        public IList<StarShopProduct> GetStarShopProducts(IList<Product> unityProducts)
        {
            var starShopProducts = new List<StarShopProduct>();

            foreach (var product in unityProducts)
            {
                var productId = product.definition.id;
                // Every store product must have an entry with the same id; otherwise Find returns
                // null and reading config.Title throws. For example, the store product 30_stars
                // yields the title 30 stars, a count of 30 stars and the image stars2.
                var config = _productConfigurations.Find(c => c.Id == productId);
                var metadata = product.metadata;
                var priceString = metadata.localizedPriceString;
                var starShopProduct = new StarShopProduct(productId, config.Title, priceString, config.StarCount, config.ImageName);
                starShopProducts.Add(starShopProduct);
            }

            // Products keep the order in which the store listed them.
            return starShopProducts;
        }


        /// <summary>
        /// Fixed after construction; the price is not stored here because it comes from the store.
        /// </summary>
        private class StarShopProductConfiguration
        {
            public StarShopProductConfiguration(string id, string title, int starCount, string imageName)
            {
                Id = id;
                StarCount = starCount;
                ImageName = imageName;
                Title = title;
            }


            public string Id
            {
                get; private set;
            }


            public string Title
            {
                get; private set;
            }


            public int StarCount
            {
                get; private set;
            }


            public string ImageName
            {
                get; private set;
            }
        }
    }
}
