namespace TelteZo.UI.Game.RoverShop
{
	using App.Game.Upgrades.UIInterfaces;
	using UnityEngine;

	/// <summary>
	/// Inspector references the rover shop is built from: the parent of the columns and the
	/// prefabs of a column (with an UpgradeColumnUI) and of both item kinds.
	/// </summary>
	public class RoverShopUIConfiguration : MonoBehaviour, IRoverShopUIConfiguration
	{
		public Transform UpgradeColumnParentTransform;
		public GameObject UpgradeColumnPrefab;
		public GameObject UpgradeItemPrefab;
		public GameObject LeveledUpgradeItemPrefab;

		public Transform GetUpgradeColumnParentTransform()
		{
			return UpgradeColumnParentTransform;
		}

		public GameObject GetUpgradeColumnPrefab()
		{
			return UpgradeColumnPrefab;
		}

		public GameObject GetUpgradeItemPrefab()
		{
			return UpgradeItemPrefab;
		}

		public GameObject GetLeveledUpgradeItemPrefab()
		{
			return LeveledUpgradeItemPrefab;
		}
	}
}
