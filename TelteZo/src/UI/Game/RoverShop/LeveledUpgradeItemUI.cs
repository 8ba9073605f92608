namespace TelteZo.UI.Game.RoverShop
{
	using App.Game.Upgrades.UIInterfaces;
	using TMPro;

	/// <summary>
	/// An upgrade item that also shows its level out of the highest level, e.g. "3/10".
	/// </summary>
	public class LeveledUpgradeItemUI : UpgradeItemUI, ILeveledUpgradeItemUI
	{
		public TextMeshProUGUI LevelText;

		public void SetLevel(int level, int maxLevel)
		{
			LevelText.text = level + "/" + maxLevel;
		}
	}
}
