/*
 * Star shop screen. SetShopProducts hides the offline text and builds one button per product from
 * ProductButtonPrefab, with the price in child 0, the title in child 1 and the product image
 * prefab from Resources/Prefabs/StarShop. Clicking a button raises BuyProductRequested with that
 * product, NavigateBack raises NavigateBackRequested, and error messages are only logged.
 */
using TelteZo.App.StarShopping;
using TelteZo.UI.Common.BaseTypes;

namespace TelteZo.UI.StarShopping
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using TelteZo.App.StarShopping.UI;
	using UnityEngine;
	using UnityEngine.UI;

	public class StarShopUI : UIWithStarCountBase, IStarShopUI
	{
		public Transform ProductButtonParentTransform;
		public GameObject OfflineText;
		public GameObject ProductButtonPrefab;
		
		public event EventHandler NavigateBackRequested;
		public void NavigateBack()
		{
			this.NavigateBackRequested?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler<StarShopProductEventArgs> BuyProductRequested;

		public void SetShopProducts(IList<StarShopProduct> products)
		{
			this.OfflineText.SetActive(false);

			foreach (var product in products)
			{
				// Existing buttons are not removed here, so each call appends another full set.
				var productButtonGameObject = Instantiate(this.ProductButtonPrefab, this.ProductButtonParentTransform);
				var productButtonTransform = productButtonGameObject.transform;
				var star = Instantiate(Resources.Load<GameObject>(Path.Combine("Prefabs/StarShop", product.ImageName)), productButtonTransform);

				var priceText = productButtonTransform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
				priceText.text = product.PriceString;

				var titleText = productButtonTransform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>();
				titleText.text = product.Title;
				
				var btn = productButtonTransform.GetComponent<Button>();
				
				// A per-iteration copy for the click lambda, so each button keeps its own product.
				var product1 = product;
				btn.onClick.AddListener(() => BuyProduct(product1));
			}
		}

		private void BuyProduct(StarShopProduct product)
		{
			this.BuyProductRequested?.Invoke(this, new StarShopProductEventArgs(product));
		}

		public void ShowErrorMessage(string message)
		{
			Debug.Log(message);
		}
	}
}
