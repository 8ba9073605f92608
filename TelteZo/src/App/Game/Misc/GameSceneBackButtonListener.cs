using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.UnityInterfaces;
using UnityEngine;

namespace TelteZo.App.Game.Misc
{
    /// <summary>
    /// Leaves the game scene for the main menu on the device's back key; the scene switcher saves
    /// the build on the way out.
    /// </summary>
    public class GameSceneBackButtonListener : IUpdatable
    {
        private readonly SceneSwitcher _sceneSwitcher;

        public GameSceneBackButtonListener(SceneSwitcher sceneSwitcher)
        {
            _sceneSwitcher = sceneSwitcher;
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
