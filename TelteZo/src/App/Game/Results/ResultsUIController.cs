/*
 * ShowResults builds a DriveResult from the finished drive and applies a race or first practise to
 * the player. It then saves the player and shows the results. For a race it also stores the
 * participants and asks the game service to recalculate post-drive data.
 * OnPostDriveDataCalculatingFinished takes and clears those stored arguments, then either shows
 * recalculated results or reports failure. A qualification flag set by a practise waits for the
 * player to continue.
 */
using System;
using System.Linq;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Driving;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Common;
using TelteZo.Domain.Game.Results;
using TelteZo.Infrastructure.DataAccess.Drives;
using TelteZo.Infrastructure.DataAccess.Players;

namespace TelteZo.App.Game.Results
{
    /// <summary>
    /// The results screen of a finished drive. A race that reached the goal is ranked by time among
    /// the opponents' best drives, pays the division's reward for that place, and may become the
    /// player's best drive; the rankings of all participants are then recalculated on the server,
    /// and a new best drive's transforms saved here and on the server (only here when that failed).
    /// A practise that reached the goal qualifies the player for racing in the division.
    /// </summary>
    public class ResultsUIController
    {
        private readonly IResultsUI _resultsUI;
        private readonly IBuildingUI _buildingUI;
        private readonly Player _player;
        private readonly Division _division;
        private readonly DriveManager _driveManager;
        private readonly ITaskedGameServiceClient _gameServiceClient;
        private readonly IPlayerDataService _playerDataService;
        private readonly IDriveDataService _driveDataService;

        /// <summary>
        /// Arguments of the race whose recalculation is pending. It is null when none is pending,
        /// so a finished event with nothing pending is ignored.
        /// </summary>
        private PostDriveDataCalculatingArguments _calculatedArguments;
        /// <summary>
        /// Set by a first practise of a division and shown, then cleared, on the next continue.
        /// </summary>
        private bool _qualificationPassed;

        public ResultsUIController(IResultsUI resultsUI,
            IBuildingUI buildingUI,
            Player player,
            Division division,
            DriveManager driveManager,
            ITaskedGameServiceClient gameServiceClient,
            IPlayerDataService playerDataService,
            IDriveDataService driveDataService)
        {
            _resultsUI = resultsUI;
            _buildingUI = buildingUI;
            _player = player;
            _division = division;
            _driveManager = driveManager;
            _gameServiceClient = gameServiceClient;
            _playerDataService = playerDataService;
            _driveDataService = driveDataService;

            _resultsUI.ContinueRequested += OnContinueRequested;
            _gameServiceClient.PostDriveDataCalculatingFinished += OnPostDriveDataCalculatingFinished;
        }

        /// <summary>
        /// Applies the drive to the player, shows it and, for a race, starts the recalculation.
        /// </summary>
        public void ShowResults(DriveFinishedEventArgs e)
        {
            var result = new DriveResult
            {
                WasRacing = e.WasRacing,
                RoverDestroyed = e.RoverDestroyed,
                Time = e.Drive.ElapsedTime,
                RemainingHealth = e.RemainingHealth,
                MoneyBeforeDrive = _player.Money
            };
            // The player is appended after the opponents, so the recalculation covers every
            // participant.
            var arguments = new PostDriveDataCalculatingArguments { AllParticipants = e.Opponents.Concat(new[] { _player }).ToList() };

            // A destroyed rover skips both branches: no ranking, no reward, and no practised
            // division.
            if (e.WasRacing && !e.RoverDestroyed)
            {
                ApplyRace(e, result, arguments);
            }
            else if (!e.WasRacing && !e.RoverDestroyed && !_player.AlreadyPractisedDivisions.Contains(_division))
            {
                _player.AlreadyPractisedDivisions.Add(_division);
                // Assigned, not only set: a first practise of a division other than the player's
                // own gives false.
                _qualificationPassed = _division == _player.Division;
            }
            // Example: 100 before and a prize of 30 give 30. Without a prize the result is 0.
            result.EarnedMoney = _player.Money - result.MoneyBeforeDrive;
            _playerDataService.SavePlayer(_player);

            _resultsUI.ShowResultsUI(result, _player, _division);

            if (e.WasRacing)
            {
                // Stored before the call begins, so the finished handler finds the arguments when
                // the service reports back.
                _calculatedArguments = arguments;
                _gameServiceClient.BeginCalculateAndSavePostDriveData(_division, _player, arguments.AllParticipants);
            }
        }

        private void ApplyRace(DriveFinishedEventArgs e, DriveResult result, PostDriveDataCalculatingArguments arguments)
        {
            // Place is 1 plus the opponents whose best time is strictly lower. Example: opponent
            // times 40, 50 and 60 against a drive of 50 count one faster, giving place 2. A tie
            // does not push the player down.
            var ranking = 1 + e.Opponents.Count(o => o.BestDrive.ElapsedTime < e.Drive.ElapsedTime);
            result.PlayerRankingInThisDrive = ranking;
            // Shown when the player had no best drive before this race.
            result.ShowFirstValidCompetitionNote = _player.BestDrive == null;

            if (e.Drive.IsBetterThan(_player.BestDrive))
            {
                _player.BestDrive = e.Drive;
                // Tells the finished handler to save the new best drive's transforms.
                arguments.BestDriveOfPlayerChanged = true;
            }

            // The reward depends on the place and on the number of opponents. Only a positive
            // amount is paid, and only then is the player marked as having earned race money.
            var prize = new Money(_division.RewardConfiguration.GetRewardForRanking(ranking, e.Opponents.Count));
            if (prize > Money.Zero)
            {
                _player.Money += prize;
                _player.HasEarnedMoneyFromRace = true;
            }
        }

        private void OnPostDriveDataCalculatingFinished(object sender, RemoteServiceOperationFinishedArgs e)
        {
            var arguments = _calculatedArguments;
            if (arguments == null) return;

            // Cleared at once, so a repeated event for the same race does nothing.
            _calculatedArguments = null;
            if (e.Succeeded)
            {
                // Saved again after the service succeeds, before the UI shows the recalculated
                // participants.
                _playerDataService.SavePlayer(_player);
                _resultsUI.SetRecalculatedResults(_player, arguments.AllParticipants, _division);
                if (arguments.BestDriveOfPlayerChanged) _gameServiceClient.BeginSaveTransformsDrive(_player.BestDrive, _division);
            }
            else
            {
                _resultsUI.CalculatingPostDriveDataFailed();
                // When the recalculation failed, a new best drive's transforms are saved only in
                // local storage.
                if (arguments.BestDriveOfPlayerChanged) _driveDataService.SaveTransformsOfDrive(_player.BestDrive, _division);
            }
        }

        private void OnContinueRequested(object sender, EventArgs e)
        {
            _driveManager.ReturnToBuilding();
            if (_qualificationPassed)
            {
                // Cleared as it is used, so the note appears on the first continue after the
                // practise only.
                _qualificationPassed = false;
                _buildingUI.ShowPassedQualificationNote();
            }
        }
    }
}
