/*
 * Division info screen contract: takes a DivisionInfo object and, separately, the division's
 * display name as a string.
 */
namespace TelteZo.App.Game.DivisionStatistics
{
    using TelteZo.App.Shared.UI;
    using TelteZo.CoreObjects.Divisioning;

    public interface IDivisionInfoUI : IUnityUI
    {
        void SetDivisionInfo(DivisionInfo divisionInfo);
        void SetDivisionName(string divisionName);
    }
}
