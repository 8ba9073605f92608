namespace TelteZo.UI.Game.RoverShop
{
	using App.Game.Upgrades.UIInterfaces;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// One column of the rover shop: its picture and an optional counter; its items are placed as
	/// children of this object.
	/// </summary>
	public class UpgradeColumnUI : MonoBehaviour, IUpgradeColumnUI
	{
		public Image ColumnImage;
		public TextMeshProUGUI CounterText;

		public void SetImageName(string path)
		{
			ColumnImage.sprite = Resources.Load<Sprite>(path);
		}

		public bool ShowCounter
		{
			set { CounterText.gameObject.SetActive(value); }
		}

		public int ItemCount
		{
			set { CounterText.text = value.ToString(); }
		}
	}
}
