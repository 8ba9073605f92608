/*
 * Moves the driving screen through a drive's phases. A prepared drive resets the UI and starts its
 * countdown, and the end of that countdown tells the drive manager to begin. While the drive
 * manager reports it is running, Update copies the timer's elapsed time and the damage
 * calculator's health to the UI each frame, and pushes the ranking only when it differs from the
 * one last shown. The UI's request for building mode goes straight to the drive manager.
 */
using System;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Game.Driving.Stages;
using TelteZo.App.Shared.UnityInterfaces;

namespace TelteZo.App.Game.Driving.UI
{
    /// <summary>
    /// The driving screen: a countdown before each drive, then health, time and (in a race) the
    /// player's place each frame; its back button leaves the drive.
    /// </summary>
    public class DrivingUIController : IUpdatable
    {
        private readonly IDrivingUI _drivingUI;
        private readonly DriveManager _driveManager;
        private readonly DamageCalculator _damageCalculator;
        private readonly DrivingTimer _drivingTimer;
        /// <summary>
        /// Ranking last given to the UI. Comparing against it means SetCurrentRanking runs only on
        /// an actual change.
        /// </summary>
        private int _shownRanking;

        public DrivingUIController(IDrivingUI drivingUI, DriveManager driveManager, DamageCalculator damageCalculator, DrivingTimer drivingTimer)
        {
            _drivingUI = drivingUI;
            _driveManager = driveManager;
            _damageCalculator = damageCalculator;
            _drivingTimer = drivingTimer;

            _driveManager.DrivePrepared += OnDrivePrepared;
            _drivingUI.CountdownEnded += OnCountdownEnded;
            _drivingUI.SwitchToBuildingModeRequested += OnSwitchToBuildingModeRequested;
        }

        public void Update()
        {
            if (!_driveManager.IsRunning) return;

            _drivingUI.Time = _drivingTimer.Elapsed;
            _drivingUI.Health = _damageCalculator.Health;
            if (_driveManager.CurrentRanking != _shownRanking)
            {
                _shownRanking = _driveManager.CurrentRanking;
                _drivingUI.SetCurrentRanking(_shownRanking);
            }
        }

        private void OnDrivePrepared(object sender, EventArgs e)
        {
            _drivingUI.DrivingStarted = false;
            _drivingUI.Time = TimeSpan.Zero;
            _drivingUI.Health = _damageCalculator.Health;
            // The cached value is synced with what is assigned below, so Update's first comparison
            // does not push the same ranking again.
            _shownRanking = _driveManager.CurrentRanking;
            _drivingUI.CurrentRanking = _shownRanking;
            _drivingUI.StartCountdown();
        }

        private void OnCountdownEnded(object sender, EventArgs e)
        {
            // The drive is begun only here, once the UI's countdown is over, not when the drive is
            // prepared.
            _driveManager.BeginDrive();
            _drivingUI.DrivingStarted = true;
        }

        private void OnSwitchToBuildingModeRequested(object sender, EventArgs e)
        {
            _driveManager.ReturnToBuilding();
        }
    }
}
