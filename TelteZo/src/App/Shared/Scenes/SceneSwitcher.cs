using TelteZo.App.Game.Building.Persistence;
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

        private readonly DivisionComponentsPersistentHandler _divisionComponentsPersistentHandler;

        public SceneSwitcher()
        {
        }

        /// <summary>
        /// The game scene's: the build of its division is saved before the scene is left.
        /// </summary>
        public SceneSwitcher(DivisionComponentsPersistentHandler divisionComponentsPersistentHandler)
        {
            _divisionComponentsPersistentHandler = divisionComponentsPersistentHandler;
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
            if (_divisionComponentsPersistentHandler != null)
            {
                _divisionComponentsPersistentHandler.SaveCurrentStateOfRepository();
            }

            if (StaticGameDataContainer.Player != null)
            {
                StaticGameDataContainer.Player.DeleteListenersFromEvents();
            }
        }
    }
}
