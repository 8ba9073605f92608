/*
 * Building menu contract on the shared UI base: raises parameterless requests for main menu, rover
 * shop, division info, gallery and build reset, and takes a write-only flag enabling the
 * division-info button.
 */
namespace TelteZo.App.Game.Building.UI
{
    using System;
    using TelteZo.App.Shared.UI;

    public interface IBuildingMenuUI : IUnityUI
    {
        event EventHandler ShowMainMenuRequested;
        event EventHandler ShowRoverShopRequested;
        event EventHandler ShowDivisionInfoRequested;
        event EventHandler ShowRoverGalleryRequested;
        event EventHandler ResetBuildRequested;
        bool DivisionInfoButtonIsEnabled { set; }
    }
}
