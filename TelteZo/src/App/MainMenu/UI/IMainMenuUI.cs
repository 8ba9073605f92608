/*
 * Main menu contract with ads and star count. Division-scoped requests (select, unlock practise
 * mode, drop to a lower division) carry the division in DivisionEventArgs. Startup data arrives
 * through one of three setters: offline with or without a note, or online together with a
 * DivisionChangingStatus.
 */
namespace TelteZo.App.MainMenu.UI
{
	using System;
	using System.Collections.Generic;
	using TelteZo.App.Shared.UI;
	using TelteZo.CoreObjects.Divisioning;
	using TelteZo.CoreObjects.Players;

	public interface IMainMenuUI : IUIWithVoluntaryAds
    {
        event EventHandler<DivisionEventArgs> DivisionSelected;
        event EventHandler<DivisionEventArgs> UnlockPractiseModeRequested;
        event EventHandler<DivisionEventArgs> DropToLowerDivisionRequested;
        event EventHandler ShowStarShopRequested;
		void SetStartupDataWhenOfflineWithNote(IList<Division> divisions, Player player);
		void SetStartupDataWhenOfflineWithoutNote(IList<Division> divisions, Player player);
		void SetStartupDataWhenOnline(IList<Division> divisions, Player player, DivisionChangingStatus divisionChangingStatus);
		void UpdateRemainingTime(TimeSpan remainingTime);
    }
}
