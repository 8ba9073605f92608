/*
 * Main menu UI switching to planet or login screens, plus inherited star shop switching.
 */
namespace TelteZo.App.MainMenu.UI
{
	using TelteZo.App.StarShopping.UI;

	public interface IMainMenuUISwitcher : IStarShopUISwitcher
	{
		void SwitchToPlanetUI();
		void SwitchToLoginUI();
	}
}
