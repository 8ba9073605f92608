/*
 * Names the star package involved in a purchase request from the UI or in a completed purchase
 * from the shop.
 */
using System;

namespace TelteZo.App.StarShopping
{
    public class StarShopProductEventArgs : EventArgs
    {
        public StarShopProductEventArgs(StarShopProduct product)
        {
            Product = product;
        }


        public StarShopProduct Product
        {
            get; private set;
        }
    }
}
