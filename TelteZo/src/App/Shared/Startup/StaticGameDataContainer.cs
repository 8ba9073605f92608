using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.Startup
{
    /// <summary>
    /// Carries the player and the division chosen in the main menu over to the game scene.
    /// </summary>
    public static class StaticGameDataContainer
    {
        public static Player Player { get; set; }

        public static Division SelectedDivision { get; set; }
    }
}
