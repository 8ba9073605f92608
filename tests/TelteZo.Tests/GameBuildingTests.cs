/*
 * Runs the building screen on the engine stubs: BuildScene assembles the domain, app and
 * UI-controller objects, swaps the building UI and audio for DispatchProxy fakes, and advances by
 * updating its updatables and then ticking the engine loop. Presses go through the stub mouse,
 * pointed at build coordinates converted by the area transform and the camera. Tests read the
 * repository, the rendered part objects and the values the fake UI was last given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TelteZo.App.Game.Building;
using TelteZo.App.Game.Building.Creating;
using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.ItemSelecting;
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Building.Rendering;
using TelteZo.App.Game.Building.Tutorial;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.App.Game.Misc;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.UnityInterfaces;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Components;
using TelteZo.Domain.Game.Building.Creating.PivotConnections;
using TelteZo.Domain.Game.Building.Creating.Wheels;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid;
using TelteZo.Domain.Game.Building.PressingStrategies;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Game.Building.Selecting;
using TelteZo.UI.Game;
using TelteZo.UI.Game.Building;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Vector = TelteZo.Domain.Game.Maths.Vector;

namespace TelteZo.Tests
{
    public class GameBuildingTests : IDisposable
    {
        // Stands in for a screen: the last value each member was given, the handlers of each event.
        public class Fake : DispatchProxy
        {
            public readonly Dictionary<string, object> Last = new Dictionary<string, object>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Every call answers null except the IsEnabled getter, which reports true; only
                // calls with exactly one argument are recorded, so setters appear as set_Name and
                // methods under their own name, and each further event subscription is combined
                // with the earlier ones instead of replacing them.
                if (method.Name == "get_IsEnabled") return true;
                if (args.Length == 1) Last[method.Name] = method.Name.StartsWith("add_") ? Delegate.Combine(Last.GetValueOrDefault(method.Name) as Delegate, (Delegate)args[0]) : args[0];
                return null;
            }

            /// <summary>
            /// The sender is the fake itself and missing args become EventArgs.Empty; raising an
            /// event nobody subscribed to throws KeyNotFoundException from the dictionary.
            /// </summary>
            public void Raise(string name, EventArgs args = null) => ((Delegate)Last["add_" + name]).DynamicInvoke(this, args ?? EventArgs.Empty);
        }

        // The building part of the game scene, wired as the composition root does, updated in the router's order.
        class BuildScene
        {
            /// <summary>
            /// The double cast recovers the proxy, created as IBuildingUI, as a Fake, so tests can
            /// read Last and raise events.
            /// </summary>
            public readonly Fake UI = (Fake)(object)DispatchProxy.Create<IBuildingUI, Fake>();
            public readonly BuildComponentRepository Repository = new BuildComponentRepository(new MarvinPivotPositionProvider());
            public readonly DivisionComponentsPersistentHandler Persistence;
            public GameObject Parts;
            readonly IUpdatable[] _updatables;
            Camera _camera;
            RectTransform _area;

            public BuildScene(Player player, Division division)
            {
                var prefabs = new GameObject("Prefabs").AddComponent<PrefabContainer>();
                var parents = new GameObject("Parents").AddComponent<ParentObjectContainer>();
                var tutorial = new GameObject("Tutorial").AddComponent<TutorialObjectContainer>();
                var switcher = new GameObject("Switcher").AddComponent<GameUISwitcher>();
                _camera = new GameObject("BuildingCamera").AddComponent<Camera>();
                _camera.transform.position = new Vector3(0, 0, -10);
                // Scaled by 0.01, the area puts build point (-200, -150) at (-2, -1.5) in world
                // space, with the camera placed 10 units back on z.
                _area = (RectTransform)new GameObject("BuildArea", typeof(RectTransform)).transform;
                (_area.localScale, _area.sizeDelta) = (Vector3.one * 0.01f, new Vector2(900, 450));
                parents.ComponentParentObject = Parts = new GameObject("Parts");
                // With worldPositionStays false, Parts keeps identity local values and so takes on
                // the area's 0.01 scale.
                Parts.transform.SetParent(_area, false);
                tutorial.AddWheelButtonTransform = new GameObject("AddWheelButton").transform;
                tutorial.FingerObjectPrefab = EngineLoop.NewPrefab("Finger");
                // Every public field of the switcher gets a new GameObject named after it, and
                // every prefab field gets a prefab of its own name with a Selector child holding a
                // SelectorComponent and its SpriteRenderer.
                typeof(GameUISwitcher).GetFields().ToList().ForEach(f => f.SetValue(switcher, new GameObject(f.Name)));
                typeof(PrefabContainer).GetFields().ToList().ForEach(f => f.SetValue(prefabs, EngineLoop.NewPrefab(f.Name, go =>
                {
                    var ring = new GameObject("Selector");
                    ring.transform.SetParent(go.transform);
                    ring.AddComponent<SelectorComponent>().SelectorRenderer = ring.AddComponent<SpriteRenderer>();
                })));

                var audio = DispatchProxy.Create<IGameAudioPlayer, Fake>();
                var levels = player.ComponentLevels;
                var solver = new ComponentsInPositionSolver(Repository);
                var grid = new BuildingGrid();
                var snapper = new Snapper(grid);
                var selection = new ComponentSelection(Repository, audio);
                var connecting = new PivotConnectingStrategy(Repository, solver, snapper, selection, levels, audio);
                var picker = new PressingStrategyPicker(solver, selection, new PivotMovingStrategy(solver, snapper), connecting,
                    new ComponentSelectingStrategy(solver, selection));
                var wheelPlacing = new WheelPlacingStrategy(new WheelBuilder(Repository, new NewWheelPositionValidator(Repository, levels), audio));
                var input = new SimulatableInputProvider(new BuildAreaInputProvider(new MouseInputProvider(), _area, _camera));
                var sessions = new PressingSessionManager(input);
                var view = (IBuildingUI)(object)UI;
                var pressing = new ComponentPressingManager(input, sessions, picker, wheelPlacing, _area, view);
                Persistence = new DivisionComponentsPersistentHandler(Repository, new BuildComponentSerializer(), division);
                new BuildComponentListener(Repository, prefabs, parents, new BuildComponentScaleProvider(parents), new LayerOptimizer(new[] { 0, -1, 1 }.ToList()), selection);
                new BuildingUIController(view, player, division, levels, Repository, selection, pressing, sessions, connecting, grid);
                var initializer = new GameSceneInitializer(Persistence, Repository, new TutorialExecuter(tutorial, Repository), switcher, view, player);
                _updatables = new IUpdatable[] { pressing, sessions, initializer, input };
            }

            /// <summary>
            /// A frame at 60 per second: each updatable in array order, then the engine loop
            /// advanced by 1/60 s.
            /// </summary>
            public void Frame()
            {
                foreach (var updatable in _updatables) updatable.Update();
                EngineLoop.Tick(1 / 60f);
            }

            /// <summary>
            /// The button goes down first, then the pointer is placed and a frame run at from and
            /// at each path point; after release two more frames run, so an empty path is a tap at
            /// from.
            /// </summary>
            public void Press(Vector from, params Vector[] path)
            {
                Input.PressMouseButton(0);
                foreach (var position in path.Prepend(from))
                {
                    PointAt(position);
                    Frame();
                }
                Input.ReleaseMouseButton(0);
                Frame();
                Frame();
            }

            /// <summary>
            /// Wheel mode is entered through the fake UI's event, not through a button object, and
            /// one tap at the given point then places the wheel.
            /// </summary>
            public void AddWheel(Vector at)
            {
                UI.Raise("StartAddingWheelRequested");
                Press(at);
            }

            /// <summary>
            /// Build coordinates go through the area transform to world space and through the
            /// camera to screen space, the form SetMousePosition is given.
            /// </summary>
            void PointAt(Vector position) =>
                Input.SetMousePosition(_camera.WorldToScreenPoint(_area.TransformPoint(new Vector3((float)position.X, (float)position.Y, 0))));
        }

        readonly string _dataPath = Path.Combine(Path.GetTempPath(), "TelteZoBuildingTests" + Guid.NewGuid());
        readonly Player _player = TestGameDataContainer.GetTestPlayer();
        readonly BuildScene _scene;
        readonly Pivot _left;
        static readonly Vector Free = new Vector(-200, -150);

        public GameBuildingTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(_dataPath);
            Application.SetDataPaths(_dataPath, null);
            _scene = new BuildScene(_player, _player.Division);
            _scene.Frame();
            _left = _scene.Repository.Pivots.First();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Application.SetDataPaths(null, null);
            Directory.Delete(_dataPath, true);
        }

        /// <summary>
        /// Casts the last single argument recorded under member to int; a member never called
        /// throws KeyNotFoundException.
        /// </summary>
        int Shown(string member) => (int)_scene.UI.Last[member];

        [Fact]
        public void ZoomModeStopsBuildingUntilItEnds()
        {
            _scene.UI.Raise("DisableBuildRequested");
            // While build is disabled, the same drag that later makes a bar leaves none.
            _scene.Press(_left.Position, Free);
            Assert.Empty(_scene.Repository.Bars);

            _scene.UI.Raise("EnableBuildRequested");
            _scene.Press(_left.Position, Free);
            Assert.Single(_scene.Repository.Bars);
        }

        [Fact]
        public void RemovingTheSelectedPivotTakesItsPartsAndUpdatesTheCounters()
        {
            _scene.UI.Raise("SelectedConnectionMaterialChanged", new SelectedConnectionMaterialChangedEventArgs(ConnectionMaterial.Spring));
            _scene.Press(_left.Position, Free);
            _scene.AddWheel(Free);
            // The counters show what is left: after one spring and one wheel both read 1, and
            // removing the pivot that carries both brings them back to 2.
            Assert.Equal((1, 1), (Shown("SetWheelCount"), Shown("SetSpringCount")));

            var pivot = _scene.Repository.Pivots.Last();
            _scene.Press(pivot.Position);
            Assert.Equal(true, _scene.UI.Last["set_RemovePartButtonIsVisible"]);
            // The selected part is the single child of Parts whose renderer in children is
            // enabled, and its local x below -150 matches Free's x of -200.
            Assert.True(_scene.Parts.transform.Cast<Transform>().Single(t => t.GetComponentInChildren<SpriteRenderer>().enabled).localPosition.x < -150);

            _scene.UI.Raise("RemoveSelectedComponentRequested");
            _scene.Frame();

            Assert.Equal((2, 2, false), (Shown("SetWheelCount"), Shown("SetSpringCount"), _scene.UI.Last["set_RemovePartButtonIsVisible"]));
            // Three children remain, the same count a fresh division starts with in the save test.
            Assert.Equal(3, _scene.Parts.transform.childCount);
        }

        /// <summary>
        /// Division 1 is expected to bring the saved build back: 3 starting parts plus the bar, its
        /// new pivot and the wheel give 6, with the wheel on the bar's end pivot within 0.5 of
        /// Free; division 2 opens with only the 3 starting parts.
        /// </summary>
        [Theory]
        [InlineData(1, 6)]
        [InlineData(2, 3)]
        public void BuildIsSavedOnLeavingAndComesBackInItsDivisionOnly(int divisionId, int expectedPartCount)
        {
            _scene.Press(_left.Position, Free);
            _scene.AddWheel(Free);
            // The main menu is registered as an empty scene so the switch has one to load; the
            // switcher holds the persistence handler whose saved build the next scene is expected
            // to read.
            SceneManager.Register(SceneSwitcher.MainMenuSceneName, () => { });
            new SceneSwitcher(_scene.Persistence).SwitchToMainMenuScene();
            // The engine is reset before the second scene is built, so its parts must come from
            // the reopened division rather than from the first scene's objects.
            EngineLoop.Reset();

            var scene = new BuildScene(_player, new Division { Id = divisionId });
            scene.Frame();

            Assert.Equal(expectedPartCount, scene.Repository.Components.Count);
            Assert.Equal(expectedPartCount, scene.Parts.transform.childCount);
            Assert.Equal(divisionId == 1, scene.Repository.Wheels.Any(w => w.Pivot == scene.Repository.Bars.Single().End && Free.DistanceTo(w.Position) < 0.5));
        }
    }
}
