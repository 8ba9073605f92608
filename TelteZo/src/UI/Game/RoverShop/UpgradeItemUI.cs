/*
 * Presents one shop upgrade and reports clicks. Its two buttons raise BuyItemRequested and
 * SkipWaitingRequested. SetState and SetToFullState pick the visible group of parts through
 * ShowParts. The setters for title, prices, remaining time and button interactivity only write to
 * their parts, so a hidden part keeps its value until it shows again.
 */
namespace TelteZo.UI.Game.RoverShop
{
	using System;
	using App.Game.Upgrades.UIInterfaces;
	using Common;
	using CoreObjects.Players;
	using Domain.Upgrades;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// One upgrade of a column: Ready shows the money price and the buy button, Upgrading shows the
	/// remaining time and the skip button with its star price; full shows only the full mark.
	/// </summary>
	public class UpgradeItemUI : MonoBehaviour, IUpgradeItemUI
	{
		public TextMeshProUGUI TitleText;
		public TextMeshProUGUI PriceText;
		public TextMeshProUGUI StarPriceText;
		public TextMeshProUGUI RemainingTimeText;
		public Button BuyButton;
		public Button SkipWaitingButton;
		public GameObject FullMark;

		public event EventHandler BuyItemRequested = delegate {};
		public event EventHandler SkipWaitingRequested = delegate {};

		protected void Awake()
		{
			// Listeners are added once in Awake, and the empty-delegate defaults make a click with
			// no subscriber do nothing.
			BuyButton.onClick.AddListener(() => BuyItemRequested(this, EventArgs.Empty));
			SkipWaitingButton.onClick.AddListener(() => SkipWaitingRequested(this, EventArgs.Empty));
		}

		public void SetState(UpgradeState state)
		{
			// Every state other than Upgrading shows the buy parts, and the full mark stays hidden
			// in both cases.
			var upgrading = state == UpgradeState.Upgrading;
			ShowParts(!upgrading, upgrading, false);
		}

		public void SetRemainingTime(TimeSpan remainingTime)
		{
			RemainingTimeText.text = Utils.FormatRemainingTime(remainingTime);
		}

		public void SetTitle(string title)
		{
			TitleText.text = title;
		}

		public void SetPrice(Money price)
		{
			PriceText.text = price.ToString();
		}

		public void SetStarPrice(int starPrice)
		{
			StarPriceText.text = starPrice.ToString();
		}

		public void SetCanBuyItem(bool canBuyItem)
		{
			BuyButton.interactable = canBuyItem;
		}

		public void SetCanSkipWaiting(bool canSkipWaiting)
		{
			SkipWaitingButton.interactable = canSkipWaiting;
		}

		public void SetToFullState()
		{
			ShowParts(false, false, true);
		}

		public bool IsEnabled()
		{
			// True only while this component is enabled and its object is active in the hierarchy.
			return isActiveAndEnabled;
		}

		private void ShowParts(bool buying, bool waiting, bool full)
		{
			BuyButton.gameObject.SetActive(buying);
			PriceText.gameObject.SetActive(buying);
			SkipWaitingButton.gameObject.SetActive(waiting);
			RemainingTimeText.gameObject.SetActive(waiting);
			FullMark.SetActive(full);
		}
	}
}
