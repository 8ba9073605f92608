using System;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.MainMenu.UI;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.UnityInterfaces;

namespace TelteZo.App.Shared.DivisionSharing
{
    /// <summary>
    /// Counts down to the next share of the player's division on the scene's screen; the container
    /// picks the constructor of the screen the scene has.
    /// </summary>
    public class DivisionShareTimeUpdater : IUpdatable
    {
        private readonly Action<TimeSpan> _updateRemainingTime;

        public DivisionShareTimeUpdater(IBuildingUI buildingUI)
        {
            _updateRemainingTime = buildingUI.UpdateRemainingTime;
        }

        public DivisionShareTimeUpdater(IMainMenuUI mainMenuUI)
        {
            _updateRemainingTime = mainMenuUI.UpdateRemainingTime;
        }

        public void Update()
        {
            var player = StaticGameDataContainer.Player;
            if (player != null && player.Division != null)
            {
                _updateRemainingTime(player.Division.NextShareTime - DateTime.UtcNow);
            }
        }
    }
}
