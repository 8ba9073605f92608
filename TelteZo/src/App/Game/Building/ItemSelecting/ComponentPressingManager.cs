using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.Domain.Game.Building.PressingStrategies;
using UnityEngine;

namespace TelteZo.App.Game.Building.ItemSelecting
{
    /// <summary>
    /// Turns a press that starts on the build area into a pressing session, handed to the
    /// strategy that the part under the press picks. Nothing starts while building is disabled or
    /// the building screen is not shown.
    /// </summary>
    public class ComponentPressingManager : IUpdatable
    {
        private readonly SimulatableInputProvider _inputProvider;
        private readonly PressingSessionManager _pressingSessionManager;
        private readonly PressingStrategyPicker _pressingStrategyPicker;
        private readonly WheelPlacingStrategy _wheelPlacingStrategy;
        private readonly RectTransform _buildAreaTransform;
        private readonly IBuildingUI _buildingUI;
        private bool _wasInputDown;

        public ComponentPressingManager(SimulatableInputProvider inputProvider,
            PressingSessionManager pressingSessionManager,
            PressingStrategyPicker pressingStrategyPicker,
            WheelPlacingStrategy wheelPlacingStrategy,
            RectTransform buildAreaTransform,
            IBuildingUI buildingUI)
        {
            _inputProvider = inputProvider;
            _pressingSessionManager = pressingSessionManager;
            _pressingStrategyPicker = pressingStrategyPicker;
            _wheelPlacingStrategy = wheelPlacingStrategy;
            _buildAreaTransform = buildAreaTransform;
            _buildingUI = buildingUI;
            BuildingIsEnabled = true;
        }

        public bool BuildingIsEnabled { get; set; }

        private bool CanBuild
        {
            get { return BuildingIsEnabled && _buildingUI.IsEnabled; }
        }

        public void Update()
        {
            var isInputDown = _inputProvider.IsInputDown();
            if (isInputDown && !_wasInputDown && CanBuild && PressIsOnBuildArea())
            {
                var session = _pressingSessionManager.CreateNewPressingSession();
                _pressingStrategyPicker.PickStrategy(session.InitialPosition).StartPressing(session);
            }
            _wasInputDown = isInputDown;
        }

        /// <summary>
        /// The press that began on the add-wheel button: the input counts as held until the next
        /// press on the build area is released, and the new wheel follows it.
        /// </summary>
        public void StartPlacingWheel()
        {
            if (!CanBuild) return;

            _inputProvider.SimulateInputDown();
            _wasInputDown = true;
            _wheelPlacingStrategy.StartPressing(_pressingSessionManager.CreateNewPressingSession());
        }

        private bool PressIsOnBuildArea()
        {
            var position = _inputProvider.GetBuildAreaRelativeInput();
            var area = _buildAreaTransform.rect;
            return position.X >= area.x && position.X <= area.x + area.width && position.Y >= area.y && position.Y <= area.y + area.height;
        }
    }
}
