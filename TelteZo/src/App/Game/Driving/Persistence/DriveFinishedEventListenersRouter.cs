/*
 * Subscribes once, in its constructor, to the drive manager's DriveFinished event. Each finished
 * drive's event arguments then go unchanged first to the results controller and then to the rate
 * dialog shower.
 */
using TelteZo.App.Game.Misc;
using TelteZo.App.Game.Results;

namespace TelteZo.App.Game.Driving.Persistence
{
    /// <summary>
    /// Hands a finished drive to the results screen (which saves it) and the rate dialog.
    /// </summary>
    public class DriveFinishedEventListenersRouter
    {
        private readonly ResultsUIController _resultsUIController;
        private readonly RateDialogShower _rateDialogShower;

        public DriveFinishedEventListenersRouter(DriveManager driveManager, ResultsUIController resultsUIController, RateDialogShower rateDialogShower)
        {
            _resultsUIController = resultsUIController;
            _rateDialogShower = rateDialogShower;

            // No method of the router is called from outside. Constructing it is enough to route
            // every later finished drive.
            driveManager.DriveFinished += OnDriveFinished;
        }

        private void OnDriveFinished(object sender, DriveFinishedEventArgs e)
        {
            _resultsUIController.ShowResults(e);
            _rateDialogShower.OnDriveFinished(e);
        }
    }
}
