/*
 * Driving screen contract: write-only health, time, ranking and started state, an
 * accelerating-direction setter, and a countdown started by call that reports its end through
 * CountdownEnded.
 */
namespace TelteZo.App.Game.Driving.UI
{
    using System;
    using TelteZo.App.Shared.UI;

    public interface IDrivingUI : IUnityUI
    {
        double Health { set; }
        TimeSpan Time { set; }
        int CurrentRanking { set; }
        bool DrivingStarted { set; }
        event EventHandler SwitchToBuildingModeRequested;
        void SetAcceleratingDirection(int direction);
        void StartCountdown();
        event EventHandler CountdownEnded;
        void SetCurrentRanking(int ranking);
    }
}
