/*
 * Wraps each blocking game service call in a task from the task factory and turns the task's
 * Finished event into one of this client's events. Callers subscribe to an event and then call the
 * matching Begin method; the event tells them the result or the failure. The generic Run hands the
 * task's result and exception to typed event args, while the Action overload keeps only the
 * exception.
 */
using System;
using System.Collections.Generic;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.Threading.Events;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Drives;
using TelteZo.Infrastructure.ServiceAccess;

namespace TelteZo.App.Shared.ServiceAccess
{
    /// <summary>
    /// Runs each game service call as a task; its event is raised from the task factory's update,
    /// on the main thread, with the result or the failure.
    /// </summary>
    public class TaskedGameServiceClient : ITaskedGameServiceClient
    {
        private readonly IGameServiceClient _gameServiceClient;
        private readonly ITaskFactory _taskFactory;
        private readonly IDriveDataService _driveDataService;

        public TaskedGameServiceClient(IGameServiceClient gameServiceClient, ITaskFactory taskFactory, IDriveDataService driveDataService)
        {
            _gameServiceClient = gameServiceClient;
            _taskFactory = taskFactory;
            _driveDataService = driveDataService;
        }

        /// <summary>
        /// Every event starts with an empty delegate, so raising one before anyone subscribes does
        /// not throw.
        /// </summary>
        public event EventHandler<StartupDataLoadedEventArgs> StartupDataLoaded = delegate { };
        public event EventHandler<DivisionInfoLoadedEventArgs> DivisionInfoLoaded = delegate { };
        public event EventHandler<OpponentsLoadingFinishedEventArgs> OpponentsLoadingFinished = delegate { };
        public event EventHandler<RemoteServiceOperationFinishedArgs> PostDriveDataCalculatingFinished = delegate { };
        public event EventHandler<RemoteServiceOperationFinishedArgs> DroppingPlayerToDivisionFinished = delegate { };
        /// <summary>
        /// Its arguments are RemoteServiceOperationFinishedArgs.
        /// </summary>
        public event EventHandler SavingDriveTransformFinished = delegate { };
        public event EventHandler<PlayerCreatedEventArgs> PlayerCreated = delegate { };
        public event EventHandler<RemoteServiceOperationFinishedArgs> SavingPrimitivePropertiesOfPlayerCompleted = delegate { };

        public void BeginCreatePlayer(string name)
        {
            // The task's Result and Exception go into the args unchanged, so subscribers check
            // Succeeded before using the player.
            Run(() => _gameServiceClient.CreatePlayer(name), e => PlayerCreated(this, new PlayerCreatedEventArgs(e.Result, e.Exception)));
        }

        public void BeginLoadStartupData(int playerId)
        {
            Run(() => _gameServiceClient.LoadStartupData(playerId), e => StartupDataLoaded(this, new StartupDataLoadedEventArgs(e.Result, e.Exception)));
        }

        public void BeginLoadDivisionInfo(Player player, Division division)
        {
            Run(() => _gameServiceClient.GetDivisionInfo(player, division), e => DivisionInfoLoaded(this, new DivisionInfoLoadedEventArgs(e.Result, e.Exception)));
        }

        public void BeginLoadOpponentsForPlayer(Player player, int opponentCount)
        {
            Run(() => _gameServiceClient.LoadOpponentsForPlayer(player, opponentCount), e => OpponentsLoadingFinished(this, new OpponentsLoadingFinishedEventArgs(e.Result, e.Exception)));
        }

        public void BeginCalculateAndSavePostDriveData(Division division, Player player, IList<Player> allParticipants)
        {
            // The base args are passed on as they are: subscribers learn only whether the
            // calculation threw, not any result.
            Run(() => _gameServiceClient.CalculateAndSavePostDriveData(division, player, allParticipants), e => PostDriveDataCalculatingFinished(this, e));
        }

        /// <summary>
        /// Saves the transforms locally for the division, then on the server.
        /// </summary>
        public void BeginSaveTransformsDrive(Drive drive, Division division)
        {
            Run(() =>
            {
                // Both saves share one task and the local save comes first: if it throws, the
                // server save never runs and the event reports that exception.
                _driveDataService.SaveTransformsOfDrive(drive, division);
                _gameServiceClient.SaveDriveTransforms(drive);
            }, e => SavingDriveTransformFinished(this, e));
        }

        public void BeginDropPlayerToDivision(Player player, Division divisionToDrop)
        {
            Run(() => _gameServiceClient.DropPlayerToLowerDivision(player, divisionToDrop), e => DroppingPlayerToDivisionFinished(this, e));
        }

        public void BeginSavePrimitivePropertiesOfPlayer(Player player, Action<Player> operationFailedAction = null)
        {
            // On failure the optional callback runs before the completed event, so whatever it
            // does to the player is already done when subscribers hear of the failure.
            Run(() => _gameServiceClient.SavePrimitivePropertiesOfPlayer(player), e =>
            {
                if (!e.Succeeded)
                {
                    operationFailedAction?.Invoke(player);
                }

                SavingPrimitivePropertiesOfPlayerCompleted(this, e);
            });
        }

        private void Run<T>(Func<T> operation, Action<TaskFinishedEventArgs<T>> finished)
        {
            // Finished is subscribed only after StartNew returns; this works because the event
            // comes from the factory's update, not from inside StartNew.
            _taskFactory.StartNew(operation).Finished += (sender, e) => finished(e);
        }

        private void Run(Action operation, Action<RemoteServiceOperationFinishedArgs> finished)
        {
            // Any result is dropped and only the exception is kept, so Succeeded is true exactly
            // when the operation did not throw.
            _taskFactory.StartNew(operation).Finished += (sender, e) => finished(new RemoteServiceOperationFinishedArgs(e.Exception));
        }
    }
}
