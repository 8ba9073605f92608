/*
 * Unchangeable description of one purchasable star package as shown to the player. It combines the
 * configured title, star count and image name with the price text supplied by the store, and
 * ProductId links it back to the store product for purchase and delivery.
 */
namespace TelteZo.App.StarShopping
{
    public class StarShopProduct
    {
        public StarShopProduct(string productId, string title, string priceString, int starCount, string imageName)
        {
            ProductId = productId;
            StarCount = starCount;
            ImageName = imageName;
            Title = title;
            PriceString = priceString;
        }


        public string ProductId {
            get; private set;
        }


        public string Title
        {
            get; private set;
        }


        public string PriceString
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
