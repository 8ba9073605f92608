using TelteZo.App.Shared.Startup;
using TelteZo.CoreObjects.Divisioning;
using UnityEngine.SceneManagement;

namespace TelteZo.App.Shared.Scenes
{
    /// <summary>
    /// Loads the game scene for a division chosen in the main menu, and the main menu again. The
    /// player outlives the scenes, so the leaving scene's listeners are taken off it.
    /// </summary>
    public class SceneSwitcher
    {
        public const string MainMenuSceneName = "MainMenu";
        public const string GameSceneName = "Game";

        public SceneSwitcher()
        {
        }

        public void SwitchToGameScene(Division division)
        {
            StaticGameDataContainer.SelectedDivision = division;
            LeaveScene();
            SceneManager.LoadScene(GameSceneName);
        }

        public void SwitchToMainMenuScene()
        {
            LeaveScene();
            SceneManager.LoadScene(MainMenuSceneName);
        }

        private void LeaveScene()
        {
            if (StaticGameDataContainer.Player != null)
            {
                StaticGameDataContainer.Player.DeleteListenersFromEvents();
            }
        }
    }
}
