/*
 * Maps each switch method to its screen objects and passes them to the base switcher.
 * GetAllUIObjects gives the base the full set of screens it chooses among, including the inherited
 * StarShopUI.
 */
namespace TelteZo.UI.Game
{
	using System.Collections.Generic;
	using App.Game.Common.UI;
	using Common.BaseTypes;
	using UnityEngine;

	/// <summary>
	/// Shows one screen of the game scene at a time; the building menu belongs to the building
	/// screen.
	/// </summary>
	public class GameUISwitcher : StarShopUISwitcherBase, IGameUISwitcher
	{
		public GameObject BuildingUI;
		public GameObject BuildingMenuUI;
		public GameObject DrivingUI;
		public GameObject ResultsUI;
		public GameObject RoverShopUI;
		public GameObject DivisionInfoUI;
		public GameObject RoverGalleryUI;

		public void SwitchToBuildingUI()
		{
			// Only the building screen also shows the menu, so both objects are passed here.
			SwitchToUI(BuildingUI, BuildingMenuUI);
		}

		public void SwitchToDrivingUI()
		{
			SwitchToUI(DrivingUI);
		}

		public void SwitchToResultsUI()
		{
			SwitchToUI(ResultsUI);
		}

		public void SwitchToRoverShopUI()
		{
			SwitchToUI(RoverShopUI);
		}

		public void SwitchToDivisionInfoUI()
		{
			SwitchToUI(DivisionInfoUI);
		}

		public void SwitchToRoverGalleryUI()
		{
			SwitchToUI(RoverGalleryUI);
		}

		protected override IList<GameObject> GetAllUIObjects()
		{
			return new List<GameObject> { BuildingUI, BuildingMenuUI, DrivingUI, ResultsUI, RoverShopUI, DivisionInfoUI, RoverGalleryUI, StarShopUI };
		}
	}
}
