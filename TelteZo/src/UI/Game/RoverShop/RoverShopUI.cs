namespace TelteZo.UI.Game.RoverShop
{
	using System;
	using App.Game.Upgrades.UIInterfaces;
	using Common.BaseTypes;
	using CoreObjects.Players;
	using TMPro;

	/// <summary>
	/// The rover shop screen: money and stars, the upgrade columns below UpgradeColumnParent
	/// (filled by the controller), and the back and star shop buttons.
	/// </summary>
	public class RoverShopUI : UIWithVoluntaryAdsBase, IRoverShopUI
	{
		public TextMeshProUGUI MoneyText;

		public event EventHandler NavigateBackRequested = delegate {};
		public event EventHandler ShowStarShopRequested = delegate {};

		public void SetMoney(Money money)
		{
			MoneyText.text = money.ToString();
		}

		public void NavigateBack()
		{
			NavigateBackRequested(this, EventArgs.Empty);
		}

		public void ShowStarShop()
		{
			ShowStarShopRequested(this, EventArgs.Empty);
		}
	}
}
