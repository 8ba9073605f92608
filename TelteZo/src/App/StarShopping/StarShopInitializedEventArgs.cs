/*
 * Carries the shop products built after store initialization, so listeners can show the full list
 * with store prices.
 */
using System;
using System.Collections.Generic;

namespace TelteZo.App.StarShopping
{
    public class StarShopInitializedEventArgs : EventArgs
    {
        public StarShopInitializedEventArgs(IList<StarShopProduct> allProducts)
        {
            AllProducts = allProducts;
        }


        public IList<StarShopProduct> AllProducts
        {
            get; private set;
        }
    }
}
