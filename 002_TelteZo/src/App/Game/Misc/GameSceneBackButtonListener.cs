using TelteZo.App.Game.Building.UI;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.UnityInterfaces;
using UnityEngine;

namespace TelteZo.App.Game.Misc
{
    /// <summary>
    /// Leaves the game scene for the main menu on the device's back key or the menu's main-menu
    /// button; the scene switcher saves the build on the way out.
    /// </summary>
    public class GameSceneBackButtonListener : IUpdatable
    {
        private readonly SceneSwitcher _sceneSwitcher;

        public GameSceneBackButtonListener(SceneSwitcher sceneSwitcher, IBuildingMenuUI buildingMenuUI)
        {
            _sceneSwitcher = sceneSwitcher;
            buildingMenuUI.ShowMainMenuRequested += (sender, args) => _sceneSwitcher.SwitchToMainMenuScene();
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                _sceneSwitcher.SwitchToMainMenuScene();
            }
        }
    }
}
