/*
 * Builds the Autofac container for the game scene and resolves GameRouter from it. Scene objects
 * and configuration handed to the constructor are kept in fields and registered as ready-made
 * instances. The player and selected division come from StaticGameDataContainer. The remaining
 * types come from AutoWireAssemblies in the base class, plus explicit registrations for types that
 * need a particular camera, a named or keyed inner service, or a fixed constructor.
 * ComposeGameRouter is the only public entry point and runs the whole wiring on each call.
 */
using Autofac;
using Autofac.Core;
using TelteZo.App.Game.Building.Creating;
using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Building.Tutorial;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Driving.Configuration;
using TelteZo.App.Game.Driving.Cameras;
using TelteZo.App.Game.Driving.Controlling;
using TelteZo.App.Game.Driving.UI;
using TelteZo.App.Game.DivisionStatistics;
using TelteZo.App.Game.Gallery.Images;
using TelteZo.App.Game.Gallery.Populating;
using TelteZo.App.Game.Gallery.UI;
using TelteZo.App.Game.Results;
using TelteZo.App.Game.Upgrades.Persistence;
using TelteZo.App.Game.Upgrades.UIInterfaces;
using TelteZo.App.Shared.Coroutines;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.App.StarShopping.UI;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Creating.Wheels;
using TelteZo.Infrastructure.DataAccess.Shop;
using TelteZo.Infrastructure.ServiceAccess;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Building.Positioning;
using System.Collections.Generic;
using UnityEngine;
using TelteZo.App.Game.Common.ModeSwitching;

namespace TelteZo.App.Game.Common.Startup
{
    public class GameCompositionRoot : CompositionRootBase
    {
        private readonly RectTransform _buildAreaTransform;

        private readonly ITutorialObjectContainer _tutorialObjectContainer;

        private readonly IBuildingUI _buildingUI;

        private readonly IDivisionInfoUI _divisionInfoUI;

        private readonly IRoverGalleryUI _roverGalleryUI;

        private readonly IGalleryObjectsInstantiater _galleryObjectsInstantiater;

        private readonly IBuildingMenuUI _buildingMenuUI;

        private readonly IDrivingUI _drivingUI;

        private readonly IMassConfiguration _massConfiguration;

        private readonly IRoverShopUIConfiguration _roverShopUIConfiguration;

        private readonly IDrivingConfiguration _drivingConfiguration;

        private readonly IGameAudioPlayer _gameAudioPlayer;

        private readonly IMotorSoundHandler _motorSoundHandler;

        private readonly IGameSceneFader _gameSceneFader;

        private readonly ICoroutiner _coroutiner;

        private readonly IResultsUI _resultsUI;

        private readonly IRoverShopUI _roverShopUI;

        private readonly IStarShopUI _starShopUI;

        private readonly IPrefabContainer _prefabContainer;

        private readonly IParentObjectContainer _parentObjectContainer;

        private readonly Camera _buildingCamera;

        private readonly Camera _drivingCamera;

        private readonly Camera _roverCapturingCamera;

        private readonly IGameUISwitcher _gameUISwitcher;

        /// <summary>
        /// Handed unchanged to LayerOptimizer as its List&lt;int&gt; constructor argument; every
        /// LayerOptimizer the container creates receives this same list object, so a change made
        /// through one is seen by all.
        /// </summary>
        private readonly List<int> _layers = new List<int>()
        {
            0,
            -1,
            1
        };

        /// <summary>
        /// Only stores each argument; nothing is checked or registered until ComposeGameRouter
        /// runs, so the objects passed here are exactly what the container hands out later.
        /// </summary>
        public GameCompositionRoot(RectTransform buildAreaTransform,
            ITutorialObjectContainer tutorialObjectContainer,
            IPrefabContainer prefabContainer,
            IParentObjectContainer parentObjectContainer,
            Camera buildingCamera,
            Camera drivingCamera,
            Camera roverCapturingCamera,
            IGameUISwitcher gameUISwitcher,
            IBuildingUI buildingUI,
            IDivisionInfoUI divisionInfoUI,
            IRoverGalleryUI roverGalleryUI,
            IGalleryObjectsInstantiater galleryObjectsInstantiater,
            IBuildingMenuUI buildingMenuUI,
            IDrivingUI drivingUI,
            IResultsUI resultsUI,
            IRoverShopUI roverShopUI,
            IStarShopUI starShopUI,
            IMassConfiguration massConfiguration,
            IRoverShopUIConfiguration roverShopUIConfiguration,
            IDrivingConfiguration drivingConfiguration,
            IGameAudioPlayer gameAudioPlayer,
            IMotorSoundHandler motorSoundHandler,
            IGameSceneFader gameSceneFader,
            ICoroutiner coroutiner)
        {
            _buildAreaTransform = buildAreaTransform;
            _tutorialObjectContainer = tutorialObjectContainer;
            _prefabContainer = prefabContainer;
            _parentObjectContainer = parentObjectContainer;
            _buildingCamera = buildingCamera;
            _drivingCamera = drivingCamera;
            _roverCapturingCamera = roverCapturingCamera;
            _gameUISwitcher = gameUISwitcher;
            _buildingUI = buildingUI;
            _divisionInfoUI = divisionInfoUI;
            _roverGalleryUI = roverGalleryUI;
            _galleryObjectsInstantiater = galleryObjectsInstantiater;
            _buildingMenuUI = buildingMenuUI;
            _drivingUI = drivingUI;
            _resultsUI = resultsUI;
            _roverShopUI = roverShopUI;
            _starShopUI = starShopUI;
            _massConfiguration = massConfiguration;
            _roverShopUIConfiguration = roverShopUIConfiguration;
            _drivingConfiguration = drivingConfiguration;
            _gameAudioPlayer = gameAudioPlayer;
            _motorSoundHandler = motorSoundHandler;
            _gameSceneFader = gameSceneFader;
            _coroutiner = coroutiner;
        }

        /// <summary>
        /// Each call builds a new container, so calling it twice yields two routers with separate
        /// object graphs, apart from the instances registered from fields and static data, which
        /// both share.
        /// </summary>
        public GameRouter ComposeGameRouter()
        {
            var container = GetWiredContainer();

            // Objects registered InstancePerLifetimeScope are shared across the whole graph
            // resolved here, so the SimulatableInputProvider handed to GameRouter is the same one
            // other classes receive as IBuildAreaInputProvider. The using block disposes the scope
            // as the method returns.
            using (var lifetimeScope = container.BeginLifetimeScope())
            {
                return lifetimeScope.Resolve<GameRouter>();
            }
        }

        private IContainer GetWiredContainer()
        {
            // Registration order matters: in Autofac the last registration for a service becomes
            // its default, so the explicit registrations below take precedence over anything
            // AutoWireAssemblies registered for the same service.
            var builder = new ContainerBuilder();

            AutoWireAssemblies(builder);

            RegisterUnityDependentClasses(builder);

            RegisterDataFromMenuScene(builder);

            builder.RegisterType<MouseInputProvider>()
                .As<InputProvider>();

            // Registered only under a name, so plain requests for IBuildAreaInputProvider never
            // get it directly; it is reachable only through the named parameter below.
            builder.RegisterType<BuildAreaInputProvider>()
                .Named<IBuildAreaInputProvider>("BuildAreaInput")
                .InstancePerLifetimeScope();

            // Wraps the named BuildAreaInputProvider and becomes the default
            // IBuildAreaInputProvider; because it is registered both as itself and as the
            // interface, with one instance per scope, both kinds of request return the same
            // object.
            builder.RegisterType<SimulatableInputProvider>()
                .WithParameter(ResolvedParameter.ForNamed<IBuildAreaInputProvider>("BuildAreaInput"))
                .AsSelf()
                .As<IBuildAreaInputProvider>()
                .InstancePerLifetimeScope();

            // The tutorial container is passed explicitly by type, and it is the same object that
            // RegisterUnityDependentClasses exposes under its interfaces.
            builder.RegisterType<TutorialExecuter>()
                .WithParameter(new TypedParameter(typeof(ITutorialObjectContainer), _tutorialObjectContainer))
                .AsSelf()
                .InstancePerLifetimeScope();

            // No lifetime is set, so Autofac's default applies and each consumer gets its own
            // LayerOptimizer.
            builder.RegisterType<LayerOptimizer>()
                .WithParameter(new TypedParameter(typeof(List<int>), _layers))
                .AsSelf();

            // The typed parameter is needed because the only Camera registered as a service is the
            // building camera; without it this class would receive that camera instead of the
            // driving one.
            builder.RegisterType<DrivingCameraMover>()
                .WithParameter(new TypedParameter(typeof(Camera), _drivingCamera))
                .AsSelf()
                .InstancePerLifetimeScope();

            // Created immediately with both cameras rather than by the container, and registered
            // as that single instance shared by every consumer.
            builder.RegisterInstance(new CameraSwitcher(_buildingCamera, _drivingCamera))
                .AsSelf();

            // Forces the constructor that takes only a DivisionComponentsPersistentHandler; by
            // default Autofac would choose the constructor with the most parameters it can
            // resolve.
            builder.RegisterType<SceneSwitcher>()
                .UsingConstructor(typeof(DivisionComponentsPersistentHandler))
                .AsSelf()
                .InstancePerLifetimeScope();

            builder.RegisterType<OfflineSafeGameServiceClient>()
                .As<IGameServiceClient>()
                .InstancePerLifetimeScope();

            // Explicitly one new WheelBuilder per dependency, so no two consumers share an
            // instance.
            builder.RegisterType<WheelBuilder>()
                .AsSelf()
                .InstancePerDependency();

            // Gets the rover-capturing camera through a typed parameter for the same reason as
            // DrivingCameraMover.
            builder.RegisterType<RoverImageCapturer>()
                .WithParameter(new TypedParameter(typeof(Camera), _roverCapturingCamera))
                .AsSelf()
                .InstancePerLifetimeScope();

            RegisterShopDataServices(builder);

            return builder.Build();
        }

        /// <summary>
        /// In the editor, missing player or division data is filled from TestGameDataContainer so
        /// the game scene can be started on its own. In a build nothing is filled in, and
        /// StaticGameDataContainer.Player must already be set, because its ComponentLevels is read
        /// right here.
        /// </summary>
        private static void RegisterDataFromMenuScene(ContainerBuilder builder)
        {
            if (Application.isEditor)
            {
                if (StaticGameDataContainer.Player == null)
                {
                    StaticGameDataContainer.Player = TestGameDataContainer.GetTestPlayer();
                }

                if (StaticGameDataContainer.SelectedDivision == null)
                {
                    StaticGameDataContainer.SelectedDivision = TestGameDataContainer.GetTestDivision();
                }
            }

            var player = StaticGameDataContainer.Player;

            builder.RegisterInstance(player)
                .AsSelf();

            // ComponentLevels is registered as the object the player holds at this moment, so
            // consumers get that reference rather than reading it from the player each time.
            builder.RegisterInstance(player.ComponentLevels)
                .AsSelf();

            builder.RegisterInstance(StaticGameDataContainer.SelectedDivision)
                .AsSelf();
        }

        /// <summary>
        /// Exposes the Unity-side objects passed to the constructor: the transform and building
        /// camera under their own types, the rest under the interfaces they implement. Registered
        /// instances are single shared objects that the container hands out as they are.
        /// </summary>
        private void RegisterUnityDependentClasses(ContainerBuilder builder)
        {
            builder.RegisterInstance(_buildAreaTransform)
                .AsSelf();

            builder.RegisterInstance(_buildingCamera)
                .AsSelf();

            builder.RegisterInstance(_gameUISwitcher)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_buildingUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_divisionInfoUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_roverGalleryUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_galleryObjectsInstantiater)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_buildingMenuUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_drivingUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_resultsUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_roverShopUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_starShopUI)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_prefabContainer)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_parentObjectContainer)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_tutorialObjectContainer)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_massConfiguration)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_drivingConfiguration)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_roverShopUIConfiguration)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_gameAudioPlayer)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_motorSoundHandler)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_gameSceneFader)
                .AsImplementedInterfaces();

            builder.RegisterInstance(_coroutiner)
                .AsImplementedInterfaces();
        }

        /// <summary>
        /// Registers ShopDataServiceWithSyncronizingDecorator as the default IShopDataService,
        /// wrapping a ShopDataService keyed by a fresh object; since that key exists only in this
        /// method, no other code can resolve the inner service directly.
        /// </summary>
        private void RegisterShopDataServices(ContainerBuilder builder)
        {
            var dataKey = new object();

            builder.RegisterType<ShopDataService>()
                .Keyed<IShopDataService>(dataKey);

            builder.RegisterType<ShopDataServiceWithSyncronizingDecorator>()
                .WithParameter(ResolvedParameter.ForKeyed<IShopDataService>(dataKey))
                .As<IShopDataService>();
        }
    }
}
