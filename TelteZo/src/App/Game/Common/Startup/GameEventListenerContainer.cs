/*
 * Gathers the game scene's UI controllers and event listeners into one object, so that resolving
 * it constructs every one of them through the container. It has no methods; the constructor only
 * stores each argument in a readonly field. GameRouter takes it as a dependency and keeps it in a
 * field, so these objects remain referenced for as long as the router is.
 */
using TelteZo.App.Game.Building.Rendering;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Driving.Persistence;
using TelteZo.App.Game.Driving.UI;
using TelteZo.App.Game.DivisionStatistics;
using TelteZo.App.Game.Gallery.UI;
using TelteZo.App.Game.Misc;
using TelteZo.App.Game.Results;
using TelteZo.App.Game.Upgrades.Controllers;
using TelteZo.App.Game.Upgrades.UIInterfaces;
using TelteZo.App.Shared.DivisionSharing;
using TelteZo.App.StarShopping.UI;
using TelteZo.CoreObjects.Divisioning;

namespace TelteZo.App.Game.Common.Startup
{
    /// <summary>
    /// Adding another listener to the scene means adding a constructor parameter and a field here,
    /// provided the container can resolve its type.
    /// </summary>
    public class GameEventListenerContainer
    {
        private readonly BuildComponentListener _buildComponentListener;

        private readonly BuildingUIController _buildingUIController;

        private readonly DivisionInfoUIController _divisionInfoUIController;

        private readonly BuildingMenuUIController _buildingMenuUIController;

        private readonly DrivingUIController _drivingUIController;

        private readonly ResultsUIController _resultsUIController;

        private readonly RoverShopUIController _roverShopUIController;

        private readonly StarShopUIController _starShopUIController;

        private readonly GameSceneDivisionSharingHandler _gameSceneDivisionSharingHandler;

        private readonly DriveFinishedEventListenersRouter _driveFinishedEventListenersRouter;

        private readonly RateDialogShower _rateDialogShower;

        private readonly RoverGalleryUIController _roverGalleryUIController;

        private readonly RaceBuyer _raceBuyer;

        /// <summary>
        /// Parameter order differs from field order and has no effect on wiring, since Autofac
        /// matches constructor parameters by type.
        /// </summary>
        public GameEventListenerContainer(BuildComponentListener buildComponentListener,
            BuildingUIController buildingUIController,
            DrivingUIController drivingUIController,
            BuildingMenuUIController buildingMenuUIController,
            ResultsUIController resultsUIController,
            RoverShopUIController roverShopUIController,
            StarShopUIController starShopUIController,
            GameSceneDivisionSharingHandler gameSceneDivisionSharingHandler,
            DriveFinishedEventListenersRouter driveFinishedEventListenersRouter,
            RateDialogShower rateDialogShower,
            DivisionInfoUIController divisionInfoUIController,
            RoverGalleryUIController roverGalleryUIController,
            RaceBuyer raceBuyer)
        {
            // Nothing is called on the stored objects here; whatever setup they perform happens
            // while the container constructs them.
            _buildComponentListener = buildComponentListener;
            _buildingUIController = buildingUIController;
            _drivingUIController = drivingUIController;
            _buildingMenuUIController = buildingMenuUIController;
            _resultsUIController = resultsUIController;
            _roverShopUIController = roverShopUIController;
            _starShopUIController = starShopUIController;
            _gameSceneDivisionSharingHandler = gameSceneDivisionSharingHandler;
            _driveFinishedEventListenersRouter = driveFinishedEventListenersRouter;
            _rateDialogShower = rateDialogShower;
            _divisionInfoUIController = divisionInfoUIController;
            _roverGalleryUIController = roverGalleryUIController;
            _raceBuyer = raceBuyer;
        }
    }
}
