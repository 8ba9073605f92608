using TelteZo.App.Game.Building.Creating;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Driving.Cameras;
using TelteZo.Domain.Game.Audio;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TelteZo.App.Game.Common.ModeSwitching
{
    /// <summary>
    /// Switches the game scene between building and driving. A drive uses a copy of the built
    /// rover, so the built one stays untouched (and hidden) until the scene is back in building mode.
    /// </summary>
    public class GameModeSwitcher
    {
        private readonly IGameUISwitcher _gameUISwitcher;
        private readonly CameraSwitcher _cameraSwitcher;
        private readonly IParentObjectContainer _parentObjectContainer;
        private readonly IGameAudioPlayer _gameAudioPlayer;

        public GameModeSwitcher(IGameUISwitcher gameUISwitcher, CameraSwitcher cameraSwitcher, IParentObjectContainer parentObjectContainer, IGameAudioPlayer gameAudioPlayer)
        {
            _gameUISwitcher = gameUISwitcher;
            _cameraSwitcher = cameraSwitcher;
            _parentObjectContainer = parentObjectContainer;
            _gameAudioPlayer = gameAudioPlayer;
        }

        /// <summary>
        /// True from the start of a drive until the scene is back in building mode, results included.
        /// </summary>
        public bool IsDriving
        {
            get { return DrivenRover != null; }
        }

        public GameObject DrivenRover { get; private set; }

        /// <summary>
        /// Returns the copy of the built rover that is to drive.
        /// </summary>
        public GameObject SwitchToDrivingMode()
        {
            var builtRover = _parentObjectContainer.GetComponentParentObject();
            DrivenRover = Object.Instantiate(builtRover, builtRover.transform.parent);
            builtRover.SetActive(false);

            _cameraSwitcher.SwitchToDrivingCamera();
            _gameUISwitcher.SwitchToDrivingUI();
            _gameAudioPlayer.StartGameMusic();
            return DrivenRover;
        }

        public void SwitchToResultsMode()
        {
            _gameAudioPlayer.StopGameMusic();
            _gameUISwitcher.SwitchToResultsUI();
        }

        public void SwitchToBuildingMode()
        {
            if (!IsDriving) return;

            Object.Destroy(DrivenRover);
            DrivenRover = null;
            _parentObjectContainer.GetComponentParentObject().SetActive(true);

            _gameAudioPlayer.StopGameMusic();
            _cameraSwitcher.SwitchToBuildingCamera();
            _gameUISwitcher.SwitchToBuildingUI();
        }
    }
}
