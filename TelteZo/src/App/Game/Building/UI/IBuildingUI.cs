/*
 * Building screen contract on top of the shared enabled/disabled UI. Player actions leave as
 * events (race, practise, remove part, add wheel, toggle grid, buy races, material change, enable
 * or disable build), while the caller pushes state in through write-only flags and Set/Show
 * methods for money, counts, time and mass.
 */
namespace TelteZo.App.Game.Building.UI
{
    using System;
    using TelteZo.App.Shared.UI;
    using TelteZo.CoreObjects.Players;

    public interface IBuildingUI : IUnityUI
    {
        event EventHandler StartRacingRequested;
        event EventHandler StartPractisingRequested;
        event EventHandler RemoveSelectedComponentRequested;
        event EventHandler StartAddingWheelRequested;
        event EventHandler ToggleGridRequested;
        event EventHandler BuyMoreRacesRequested;
        /// <summary>
        /// The only request that carries data: the chosen connection material arrives in the event
        /// args.
        /// </summary>
        event EventHandler<SelectedConnectionMaterialChangedEventArgs> SelectedConnectionMaterialChanged;

        bool FunctionalityIsEnabled { set; }
        bool RemovePartButtonIsVisible { set; }
        bool GoButtonIsVisible { set; }
        bool GoButtonIsEnabled { set; }
        bool PractiseButtonIsEnabled { set; }
        bool BuyMoreRacesButtonIsEnabled { set; }

        void SetWheelCount(int count);
        void ShowUpgradeNote();
        void ShowPassedQualificationNote();
        void ShowRateMessageBox();
        void ShowChangedToOfflineNote();
        void ShowRemainingRacesLowWarning();

        void ShowZeroRacesHelpText(bool show);

        event EventHandler EnableBuildRequested;
        event EventHandler DisableBuildRequested;

        void SetMoney(Money playerMoney);
        void SetStarCount(int count);
        void SetSpringCount(int count);
        void SetRemainingRaceCount(int count);
        void UpdateRemainingTime(TimeSpan remainingTime);
        void SetMass(int mass);
    }
}
