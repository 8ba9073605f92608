using TelteZo.App.Game.Misc;
using TelteZo.App.Game.Results;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.Domain.Common;
using TelteZo.Infrastructure.DataAccess.Drives;

namespace TelteZo.App.Game.Driving.Persistence
{
    /// <summary>
    /// Hands a finished drive to the results screen and the rate dialog, and saves the transforms
    /// of a new best drive once the server has recalculated the drive (and given the drive its id):
    /// here and on the server, or only here when the recalculation failed.
    /// </summary>
    public class DriveFinishedEventListenersRouter
    {
        private readonly ResultsUIController _resultsUIController;
        private readonly RateDialogShower _rateDialogShower;
        private readonly ITaskedGameServiceClient _gameServiceClient;
        private readonly IDriveDataService _driveDataService;

        private PostDriveDataCalculatingArguments _bestDriveArguments;

        public DriveFinishedEventListenersRouter(DriveManager driveManager,
            ResultsUIController resultsUIController,
            RateDialogShower rateDialogShower,
            ITaskedGameServiceClient gameServiceClient,
            IDriveDataService driveDataService)
        {
            _resultsUIController = resultsUIController;
            _rateDialogShower = rateDialogShower;
            _gameServiceClient = gameServiceClient;
            _driveDataService = driveDataService;

            driveManager.DriveFinished += OnDriveFinished;
            _gameServiceClient.PostDriveDataCalculatingFinished += OnPostDriveDataCalculatingFinished;
        }

        private void OnDriveFinished(object sender, DriveFinishedEventArgs e)
        {
            var arguments = _resultsUIController.ShowResults(e);
            _rateDialogShower.OnDriveFinished(e);

            _bestDriveArguments = arguments.BestDriveOfPlayerChanged ? arguments : null;
        }

        private void OnPostDriveDataCalculatingFinished(object sender, RemoteServiceOperationFinishedArgs e)
        {
            var arguments = _bestDriveArguments;
            if (arguments == null) return;

            _bestDriveArguments = null;
            if (e.Succeeded)
            {
                _gameServiceClient.BeginSaveTransformsDrive(arguments.Player.BestDrive, arguments.Division);
            }
            else
            {
                _driveDataService.SaveTransformsOfDrive(arguments.Player.BestDrive, arguments.Division);
            }
        }
    }
}
