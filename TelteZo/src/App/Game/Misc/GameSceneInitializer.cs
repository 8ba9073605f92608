/*
 * Runs the game scene's one-time setup from its first Update rather than from its constructor. It
 * switches to the building UI and puts a rover in the build repository: the division's saved state
 * if one loads, otherwise a fresh reset at MarvinPosition. It then starts the wheel tutorial if
 * needed, and shows the upgrade note when the player has earned race money.
 */
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Building.Tutorial;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.App.Game.Misc
{
    /// <summary>
    /// Sets the scene's first state on the first frame, once the screens have run their own
    /// start: the building screen, the division's saved rover or Marvin with his pivots, the
    /// first-wheel tutorial and the notes that apply.
    /// </summary>
    public class GameSceneInitializer : IUpdatable
    {
        public static readonly Vector MarvinPosition = Vector.Zero;

        private readonly DivisionComponentsPersistentHandler _persistentHandler;
        private readonly BuildComponentRepository _repository;
        private readonly TutorialExecuter _tutorialExecuter;
        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly IBuildingUI _buildingUI;
        private readonly Player _player;
        private bool _isInitialized;

        public GameSceneInitializer(DivisionComponentsPersistentHandler persistentHandler,
            BuildComponentRepository repository,
            TutorialExecuter tutorialExecuter,
            IGameUISwitcher gameUISwitcher,
            IBuildingUI buildingUI,
            Player player)
        {
            _persistentHandler = persistentHandler;
            _repository = repository;
            _tutorialExecuter = tutorialExecuter;
            _gameUISwitcher = gameUISwitcher;
            _buildingUI = buildingUI;
            _player = player;
        }

        public void Update()
        {
            if (_isInitialized) return;
            // The flag is set before any of the work, so later frames return at once, even if a
            // step below throws.
            _isInitialized = true;

            _gameUISwitcher.SwitchToBuildingUI();
            // The loader reports whether a saved state was loaded. Only when none was is the
            // repository reset around MarvinPosition, the zero vector.
            if (!_persistentHandler.LoadSavedStateToRepository())
            {
                _repository.Reset(MarvinPosition);
            }
            // Runs after the repository holds a rover, whichever way it got there.
            _tutorialExecuter.StartWheelTutorialIfNeeded();

            // Checked on every scene start; nothing here clears HasEarnedMoneyFromRace.
            if (_player.HasEarnedMoneyFromRace)
            {
                _buildingUI.ShowUpgradeNote();
            }
        }
    }
}
