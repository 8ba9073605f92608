/*
 * StartRace spends one of the player's races and asks the server for opponents, and the answer
 * reaches the shared Prepare through OnOpponentsLoadingFinished; StartPractise calls Prepare at
 * once with the locally saved best drive. Prepare switches to driving mode and places the copied
 * rover at the start point, then hands it to the driver, damage calculator, opponent replayer and
 * camera. During the drive each timer tick records Marvin, moves the opponents and updates the
 * ranking. Finish builds a Drive from the recording and raises DriveFinished, and ReturnToBuilding
 * tears everything down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.ModeSwitching;
using TelteZo.App.Game.Driving.Cameras;
using TelteZo.App.Game.Driving.Controlling;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Game.Driving.Opponents;
using TelteZo.App.Game.Driving.Recording;
using TelteZo.App.Game.Driving.Stages;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Drives;
using TelteZo.Infrastructure.DataAccess.Players;
using UnityEngine;

namespace TelteZo.App.Game.Driving
{
    /// <summary>
    /// One drive from the building screen's Go (race) or Practise to its end. A race uses one of the
    /// player's races and is driven against the recorded best drives of opponents from the server
    /// (alone when they cannot be loaded); a practise uses no race and shows the player's own best
    /// drive in the division, if one is saved here. The drive is prepared, waits for BeginDrive
    /// (after the countdown), and finishes at the goal or when the rover is destroyed.
    /// </summary>
    public class DriveManager
    {
        /// <summary>
        /// The number asked of the server; the list used can be shorter, since the player and
        /// opponents without a best drive are dropped.
        /// </summary>
        public const int OpponentCount = 3;

        private readonly Player _player;
        private readonly Division _division;
        private readonly IBuildingUI _buildingUI;
        private readonly ITaskedGameServiceClient _gameServiceClient;
        private readonly IDriveDataService _driveDataService;
        private readonly IPlayerDataService _playerDataService;
        private readonly GameModeSwitcher _gameModeSwitcher;
        private readonly StageLoader _stageLoader;
        private readonly RoverDriver _roverDriver;
        private readonly DamageCalculator _damageCalculator;
        private readonly DrivingTimer _drivingTimer;
        private readonly DriveRecorder _driveRecorder;
        private readonly OpponentReplayer _opponentReplayer;
        private readonly DrivingCameraMover _drivingCameraMover;

        /// <summary>
        /// Raised between a race's opponent request and its answer; while set, no other race or
        /// practise can start, and answers arriving when it is clear are ignored.
        /// </summary>
        private bool _isLoadingOpponents;
        private Transform _marvin;
        /// <summary>
        /// Taken in UTC when the drive begins and stored as the finished drive's StartTime.
        /// </summary>
        private DateTime _startTime;

        public DriveManager(Player player,
            Division division,
            IBuildingUI buildingUI,
            ITaskedGameServiceClient gameServiceClient,
            IDriveDataService driveDataService,
            IPlayerDataService playerDataService,
            GameModeSwitcher gameModeSwitcher,
            StageLoader stageLoader,
            RoverDriver roverDriver,
            DamageCalculator damageCalculator,
            DrivingTimer drivingTimer,
            DriveRecorder driveRecorder,
            OpponentReplayer opponentReplayer,
            DrivingCameraMover drivingCameraMover)
        {
            _player = player;
            _division = division;
            _buildingUI = buildingUI;
            _gameServiceClient = gameServiceClient;
            _driveDataService = driveDataService;
            _playerDataService = playerDataService;
            _gameModeSwitcher = gameModeSwitcher;
            _stageLoader = stageLoader;
            _roverDriver = roverDriver;
            _damageCalculator = damageCalculator;
            _drivingTimer = drivingTimer;
            _driveRecorder = driveRecorder;
            _opponentReplayer = opponentReplayer;
            _drivingCameraMover = drivingCameraMover;

            // Rover destruction and the goal both end in Finish, which only acts while the timer
            // runs, so a second ending of the same drive is ignored.
            buildingUI.StartRacingRequested += (sender, args) => StartRace();
            buildingUI.StartPractisingRequested += (sender, args) => StartPractise();
            _gameServiceClient.OpponentsLoadingFinished += OnOpponentsLoadingFinished;
            _damageCalculator.RoverDestroyed += (sender, args) => Finish(true);
            _drivingTimer.Ticked += OnTicked;
        }

        /// <summary>
        /// The driven rover is in place and waits for BeginDrive.
        /// </summary>
        public event EventHandler DrivePrepared = delegate { };

        public event EventHandler<DriveFinishedEventArgs> DriveFinished = delegate { };

        public bool IsRacing { get; private set; }

        /// <summary>
        /// The timer is started in BeginDrive and stopped in StopDrive, so a drive that is prepared
        /// and waiting for the countdown is not running yet.
        /// </summary>
        public bool IsRunning
        {
            get { return _drivingTimer.IsRunning; }
        }

        /// <summary>
        /// The player's place among the opponents at this moment of a race; 0 in practise.
        /// </summary>
        public int CurrentRanking { get; private set; }

        /// <summary>
        /// Replaced by each Prepare; empty in practise and after a failed opponent load.
        /// </summary>
        public IList<Player> Opponents { get; private set; } = new List<Player>();

        public void StartRace()
        {
            // For example, with 1 race remaining the count drops to 0 below, and the next
            // StartRace returns here at once.
            if (_gameModeSwitcher.IsDriving || _isLoadingOpponents || _player.RemainingRacesInCurrentShare <= 0) return;

            // Saved at once, so a race left before its end stays used.
            _player.RemainingRacesInCurrentShare--;
            _playerDataService.SavePlayer(_player);
            _gameServiceClient.BeginSavePrimitivePropertiesOfPlayer(_player);

            // The flag is raised before the request, so that its answer is accepted in
            // OnOpponentsLoadingFinished, where preparation continues.
            _isLoadingOpponents = true;
            _gameServiceClient.BeginLoadOpponentsForPlayer(_player, OpponentCount);
        }

        public void StartPractise()
        {
            if (_gameModeSwitcher.IsDriving || _isLoadingOpponents) return;

            var ownBestDrives = new List<Drive>();
            // Only the snapshots of the saved best drive are used; the wrapped Drive needs nothing
            // more because practise computes no ranking.
            var transforms = _driveDataService.GetTransformsOfBestDriveOfPlayer(_division);
            if (transforms.Count > 0)
            {
                ownBestDrives.Add(new Drive { Transforms = transforms });
            }
            Prepare(false, new List<Player>(), ownBestDrives);
        }

        /// <summary>
        /// Starts the prepared drive: the clock, the motors, the damage and the recording.
        /// </summary>
        public void BeginDrive()
        {
            // Ignored before a drive is prepared and while one is already running, so a second
            // call cannot restart the clock or the recording.
            if (!_gameModeSwitcher.IsDriving || IsRunning) return;

            _startTime = DateTime.UtcNow;
            _drivingTimer.Start();
            _driveRecorder.Begin(_marvin);
            _roverDriver.StartDriving();
            _damageCalculator.StartCounting();
            // A stage without a goal detector can end only by destruction or by ReturnToBuilding.
            if (_stageLoader.GoalDetector != null)
            {
                // Attached only from here until StopDrive, so reaching the goal before the start
                // or after the end does nothing.
                _stageLoader.GoalDetector.GoalTriggered += OnGoalTriggered;
            }
        }

        /// <summary>
        /// Leaves a drive at any point, or the results after it, back to building.
        /// </summary>
        public void ReturnToBuilding()
        {
            // Also runs after a finished drive; RoverDriver.StopDriving then returns early, and
            // removing a handler that is not attached leaves the event unchanged.
            StopDrive();
            _opponentReplayer.Clear();
            _drivingCameraMover.StopFollowing();
            _gameModeSwitcher.SwitchToBuildingMode();
        }

        private void OnOpponentsLoadingFinished(object sender, OpponentsLoadingFinishedEventArgs e)
        {
            // An answer that arrives when no race is waiting for one is dropped.
            if (!_isLoadingOpponents) return;

            _isLoadingOpponents = false;
            if (!e.Succeeded)
            {
                // After a failure the race still goes ahead, alone, once the building UI has shown
                // its note.
                _buildingUI.ShowChangedToOfflineNote();
            }
            // For example, 3 returned players, one being the player and one without a best drive,
            // leave 1 opponent, so the ranking can only be 1 or 2.
            var opponents = e.Succeeded
                ? e.Opponents.Where(o => o != _player && o.BestDrive != null).ToList()
                : new List<Player>();
            Prepare(true, opponents, opponents.Select(o => o.BestDrive));
        }

        private void Prepare(bool racing, IList<Player> opponents, IEnumerable<Drive> replayedDrives)
        {
            IsRacing = racing;
            Opponents = opponents;

            // The returned rover is a copy, so all the tuning below changes only the copy and not
            // the built rover.
            var rover = _gameModeSwitcher.SwitchToDrivingMode();
            // Without a start point the copy stays where the built rover stood.
            if (_stageLoader.StartPoint != null)
            {
                rover.transform.position = _stageLoader.StartPoint.position;
            }
            // Marvin is the part that carries the expression controller.
            _marvin = ((Component)rover.GetComponentInChildren<IMarvinExpressionController>()).transform;

            _roverDriver.Prepare(rover);
            _damageCalculator.Prepare(rover);
            _opponentReplayer.Spawn(replayedDrives);
            _drivingCameraMover.Follow(_marvin);
            // At time 0 an opponent counts as finished only if its drive took no time, so the
            // starting rank mostly counts opponents that stand further right than Marvin.
            CurrentRanking = racing ? _opponentReplayer.GetRanking(_marvin.position.x, 0) : 0;

            DrivePrepared(this, EventArgs.Empty);
        }

        private void OnTicked(object sender, EventArgs e)
        {
            // Recording, replay and ranking all read this one value, so they stay on the same
            // clock.
            var seconds = _drivingTimer.Elapsed.TotalSeconds;
            _driveRecorder.Record(seconds);
            _opponentReplayer.MoveTo(seconds);
            if (IsRacing)
            {
                // For example, at 12 s, with one opponent right of Marvin and another whose drive
                // lasted 10 s, the ranking is 3.
                CurrentRanking = _opponentReplayer.GetRanking(_marvin.position.x, seconds);
            }
        }

        private void OnGoalTriggered(object sender, EventArgs e)
        {
            Finish(false);
        }

        private void Finish(bool roverDestroyed)
        {
            // Only a running drive can finish, so the goal and destruction cannot both report the
            // same drive.
            if (!IsRunning) return;

            // StopDrive ends each part BeginDrive started, in the same order, before the result is
            // assembled from the timer and the recorder.
            StopDrive();
            var drive = new Drive
            {
                StartTime = _startTime,
                ElapsedTime = _drivingTimer.Elapsed,
                Transforms = _driveRecorder.Snapshots
            };
            // Results mode stops the music and shows the results UI but keeps the driven rover,
            // which ReturnToBuilding later destroys.
            _gameModeSwitcher.SwitchToResultsMode();
            // After destruction the health is 0, because the calculator clamps it there; after the
            // goal it is whatever remained.
            DriveFinished(this, new DriveFinishedEventArgs(IsRacing, roverDestroyed, drive, _damageCalculator.Health, Opponents));
        }

        private void StopDrive()
        {
            _drivingTimer.Stop();
            _driveRecorder.End(_drivingTimer.Elapsed.TotalSeconds);
            _roverDriver.StopDriving();
            _damageCalculator.StopCounting();
            // The goal detector has to be checked again here because a stage may have none; the
            // matching check is in BeginDrive.
            if (_stageLoader.GoalDetector != null)
            {
                _stageLoader.GoalDetector.GoalTriggered -= OnGoalTriggered;
            }
        }
    }
}
