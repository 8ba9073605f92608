/*
 * Forwards the game scene's frame callbacks to the objects that need them. The constructor sorts
 * its dependencies into three fixed lists for per-frame, late and fixed-step updates, and each
 * public method walks one list in order. Start loads the background and then yields the stage
 * load, and ApplicationPause saves the repository state through
 * DivisionComponentsPersistentHandler. The methods carry the names of Unity's MonoBehaviour
 * callbacks and do nothing until a caller invokes them.
 */
using System.Collections.Generic;
using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.ItemSelecting;
using TelteZo.App.Game.Building.Masses;
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.App.Game.Driving.Cameras;
using TelteZo.App.Game.Driving.Controlling;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Game.Driving.Persistence;
using TelteZo.App.Game.Driving.Stages;
using TelteZo.App.Game.Driving.UI;
using TelteZo.App.Game.Misc;
using TelteZo.App.Game.Results;
using TelteZo.App.Game.Upgrades.Controllers;
using TelteZo.App.Shared.DivisionSharing;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.App.Shared.UnityInterfaces;

namespace TelteZo.App.Game.Common.Startup
{
    public class GameRouter
    {
        private readonly GameEventListenerContainer _listenerContainer;

        private readonly List<IUpdatable> _updatables;

        private readonly List<ILateUpdatable> _lateUpdatables;

        private readonly List<IFixedUpdatable> _fixedUpdatables;

        private readonly DivisionComponentsPersistentHandler _divisionComponentsPersistentHandler;

        private readonly StageLoader _stageLoader;

        /// <summary>
        /// Most dependencies are used only as list entries; the listener container is kept so its
        /// controllers stay referenced.
        /// </summary>
        public GameRouter(ComponentPressingManager componentPressingManager,
            PressingSessionManager pressingSessionManager,
            GameSceneInitializer gameSceneInitializer,
            DrivingCameraMover drivingCameraMover,
            GameEventListenerContainer listenerContainer,
            RoverDriver roverDriver,
            DrivingTimer drivingTimer,
            DamageCalculator damageCalculator,
            UpgradeControllerManager upgradeControllerManager,
            TaskFactory taskFactory,
            DivisionShareTimeUpdater divisionShareTimeUpdater,
            DrivingUIController drivingUIController,
            DivisionComponentsPersistentHandler divisionComponentsPersistentHandler,
            StageLoader stageLoader,
            GameSceneBackButtonListener backButtonListener,
            SimulatableInputProvider simulatableInputProvider,
            VisualMassUpdater visualMassUpdater)
        {
            _listenerContainer = listenerContainer;
            _divisionComponentsPersistentHandler = divisionComponentsPersistentHandler;
            _stageLoader = stageLoader;

            // List order is call order each frame: for example, componentPressingManager updates
            // before pressingSessionManager and taskFactory, so reordering changes what each one
            // sees from the others within a frame.
            _updatables = new List<IUpdatable>
            {
                componentPressingManager,
                pressingSessionManager,
                taskFactory,
                upgradeControllerManager,
                drivingUIController,
                gameSceneInitializer,
                drivingTimer,
                divisionShareTimeUpdater,
                backButtonListener,
                simulatableInputProvider,
                visualMassUpdater
            };

            _lateUpdatables = new List<ILateUpdatable>
            {
                drivingCameraMover
            };

            // damageCalculator runs before roverDriver in every fixed step.
            _fixedUpdatables = new List<IFixedUpdatable>
            {
                damageCalculator,
                roverDriver
            };
        }

        /// <summary>
        /// Returns an enumerator rather than running anything, so it does nothing unless the caller
        /// iterates it, for example as a Unity coroutine; LoadBackground completes before the stage
        /// load is yielded.
        /// </summary>
        public System.Collections.IEnumerator Start()
        {
            _stageLoader.LoadBackground();
            yield return _stageLoader.BeginLoadStage();
        }

        /// <summary>
        /// An exception thrown by one entry ends the loop, so the entries after it are skipped for
        /// that frame.
        /// </summary>
        public void Update()
        {
            foreach (var updatable in _updatables)
            {
                updatable.Update();
            }
        }

        public void LateUpdate()
        {
            foreach (var lateUpdatable in _lateUpdatables)
            {
                lateUpdatable.LateUpdate();
            }
        }

        public void FixedUpdate()
        {
            foreach (var fixedUpdatable in _fixedUpdatables)
            {
                fixedUpdatable.FixedUpdate();
            }
        }

        /// <summary>
        /// Only persists the current repository state; the update lists keep running if the caller
        /// keeps invoking them.
        /// </summary>
        public void ApplicationPause()
        {
            _divisionComponentsPersistentHandler.SaveCurrentStateOfRepository();
        }
    }
}
