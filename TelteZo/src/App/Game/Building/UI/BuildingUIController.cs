/*
 * Wires the building screen to the build in both directions. The UI's requests become calls on the
 * selection, the pressing manager, the sessions, the connecting strategy and the grid. Changes of
 * the repository, the component levels and the player are pushed back into the UI's counters and
 * flags. The constructor does all the wiring and then sets the initial values, so the screen is
 * correct before any event fires.
 */
using System;
using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.ItemSelecting;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.PressingStrategies;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Building.Selecting;

namespace TelteZo.App.Game.Building.UI
{
    /// <summary>
    /// The building screen's actions on the build, and its counters: wheels and springs still
    /// allowed by the levels, races, money, stars; the notes when their moment comes.
    /// </summary>
    public class BuildingUIController
    {
        /// <summary>
        /// The warning shows when the count equals this value after a change, so it fires only when
        /// the count passes through 5.
        /// </summary>
        public const int RemainingRaceCountOfLowWarning = 5;

        private readonly IBuildingUI _buildingUI;
        private readonly Player _player;
        private readonly ComponentLevels _componentLevels;
        private readonly BuildComponentRepository _repository;
        private readonly ComponentSelection _componentSelection;
        private readonly ComponentPressingManager _componentPressingManager;
        private readonly PressingSessionManager _pressingSessionManager;
        private readonly PivotConnectingStrategy _pivotConnectingStrategy;
        private readonly IBuildingGrid _buildingGrid;

        public BuildingUIController(IBuildingUI buildingUI,
            Player player,
            Division division,
            ComponentLevels componentLevels,
            BuildComponentRepository repository,
            ComponentSelection componentSelection,
            ComponentPressingManager componentPressingManager,
            PressingSessionManager pressingSessionManager,
            PivotConnectingStrategy pivotConnectingStrategy,
            IBuildingGrid buildingGrid)
        {
            _buildingUI = buildingUI;
            _player = player;
            _componentLevels = componentLevels;
            _repository = repository;
            _componentSelection = componentSelection;
            _componentPressingManager = componentPressingManager;
            _pressingSessionManager = pressingSessionManager;
            _pivotConnectingStrategy = pivotConnectingStrategy;
            _buildingGrid = buildingGrid;

            // Each handler is an anonymous lambda, so none of them can be unsubscribed later.
            buildingUI.RemoveSelectedComponentRequested += (sender, args) => _componentSelection.RemoveSelected();
            buildingUI.StartAddingWheelRequested += (sender, args) => _componentPressingManager.StartPlacingWheel();
            buildingUI.ToggleGridRequested += (sender, args) => _buildingGrid.IsEnabled = !_buildingGrid.IsEnabled;
            // The material chosen on screen is handed straight to the pivot connecting strategy.
            buildingUI.SelectedConnectionMaterialChanged += (sender, args) => _pivotConnectingStrategy.ConnectionMaterial = args.ConnectionMaterial;
            buildingUI.EnableBuildRequested += (sender, args) => _componentPressingManager.BuildingIsEnabled = true;
            buildingUI.DisableBuildRequested += (sender, args) => DisableBuild();
            // When the screen is disabled, its open presses are released but building stays
            // enabled; DisableBuild does both.
            buildingUI.Disabled += (sender, args) => _pressingSessionManager.ReleaseAllPressingSessions();

            // The remove button is visible exactly while a part is selected.
            componentSelection.SelectionChanged += (sender, args) => _buildingUI.RemovePartButtonIsVisible = _componentSelection.Selected != null;
            // Any addition or removal recounts both remaining counters, whatever kind the part is.
            repository.ComponentAdded += (sender, args) => UpdateComponentCounters();
            repository.ComponentRemoved += (sender, args) => UpdateComponentCounters();
            componentLevels.MaxWheelCountChanged += (sender, args) => UpdateComponentCounters();
            componentLevels.MaxSpringCountChanged += (sender, args) => UpdateComponentCounters();
            // Money is read again from the player, while the star count comes from the event args.
            player.MoneyChanged += (sender, args) => _buildingUI.SetMoney(_player.Money);
            player.StarsChanged += (sender, args) => _buildingUI.SetStarCount(args.NewCount);
            player.RemainingRacesChanged += OnRemainingRacesChanged;
            // The first prize comes on the results screen: the note waits for the building screen.
            EventHandler showUpgradeNote = null;
            // The handler removes itself before showing the note, so the note appears on the next
            // enabling only. It is declared as null first so the lambda can refer to itself.
            showUpgradeNote = (sender, args) => { _buildingUI.Enabled -= showUpgradeNote; _buildingUI.ShowUpgradeNote(); };
            player.HasEarnedMoneyFromRaceChanged += (sender, args) =>
            {
                // Only a change to true arms the note; a change to false does nothing.
                if (_player.HasEarnedMoneyFromRace) _buildingUI.Enabled += showUpgradeNote;
            };

            buildingUI.RemovePartButtonIsVisible = false;
            // Go is shown only in the player's own division.
            buildingUI.GoButtonIsVisible = player.Division == division;
            buildingUI.PractiseButtonIsEnabled = true;
            buildingUI.SetMoney(player.Money);
            buildingUI.SetStarCount(player.Stars);
            // Example: a maximum of 4 wheels with 1 built shows 3. Nothing clamps the result, so
            // more parts than the level allows show a negative count.
            UpdateComponentCounters();
            UpdateRaceCounter();
        }

        private void DisableBuild()
        {
            // Blocks new sessions and releases the open ones. Re-enabling only sets the flag back.
            _componentPressingManager.BuildingIsEnabled = false;
            _pressingSessionManager.ReleaseAllPressingSessions();
        }

        private void UpdateComponentCounters()
        {
            _buildingUI.SetWheelCount(_componentLevels.MaxWheelCount - _repository.WheelCount);
            _buildingUI.SetSpringCount(_componentLevels.MaxSpringCount - _repository.SpringCount);
        }

        private void OnRemainingRacesChanged(object sender, EventArgs e)
        {
            UpdateRaceCounter();
            if (_player.RemainingRacesInCurrentShare == RemainingRaceCountOfLowWarning)
            {
                _buildingUI.ShowRemainingRacesLowWarning();
            }
        }

        private void UpdateRaceCounter()
        {
            var remainingRaces = _player.RemainingRacesInCurrentShare;
            _buildingUI.SetRemainingRaceCount(remainingRaces);
            // At zero or fewer races the help text shows and Go is disabled; with 1 race left, Go
            // stays enabled.
            _buildingUI.ShowZeroRacesHelpText(remainingRaces <= 0);
            _buildingUI.GoButtonIsEnabled = remainingRaces > 0;
        }
    }
}
