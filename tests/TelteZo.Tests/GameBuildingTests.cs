using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TelteZo.App.Game.Building;
using TelteZo.App.Game.Building.Creating;
using TelteZo.App.Game.Building.Inputs;
using TelteZo.App.Game.Building.ItemSelecting;
using TelteZo.App.Game.Building.Masses;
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
using TelteZo.UI.Game.Driving;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Vector = TelteZo.Domain.Game.Maths.Vector;

namespace TelteZo.Tests
{
    public class GameBuildingTests : IDisposable
    {
        class FakeBuildingUI : IBuildingUI
        {
            public event EventHandler StartRacingRequested, StartPractisingRequested, RemoveSelectedComponentRequested, StartAddingWheelRequested,
                ToggleGridRequested, BuyMoreRacesRequested, EnableBuildRequested, DisableBuildRequested, Enabled, Disabled;
            public event EventHandler<SelectedConnectionMaterialChangedEventArgs> SelectedConnectionMaterialChanged;
            public int Wheels, Springs, Mass;
            public bool RemoveVisible;
            public bool IsEnabled => true;
            public bool FunctionalityIsEnabled { set { } }
            public bool RemovePartButtonIsVisible { set => RemoveVisible = value; }
            public bool GoButtonIsVisible { set { } }
            public bool GoButtonIsEnabled { set { } }
            public bool PractiseButtonIsEnabled { set { } }
            public bool BuyMoreRacesButtonIsEnabled { set { } }
            public void SetWheelCount(int count) => Wheels = count;
            public void SetSpringCount(int count) => Springs = count;
            public void SetMass(int mass) => Mass = mass;
            public void ShowUpgradeNote() { }
            public void ShowPassedQualificationNote() { }
            public void ShowRateMessageBox() { }
            public void ShowChangedToOfflineNote() { }
            public void ShowRemainingRacesLowWarning() { }
            public void ShowZeroRacesHelpText(bool show) { }
            public void SetMoney(Money playerMoney) { }
            public void SetStarCount(int count) { }
            public void SetRemainingRaceCount(int count) { }
            public void UpdateRemainingTime(TimeSpan remainingTime) { }

            public void Raise(string name) =>
                ((EventHandler)GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this))?.Invoke(this, EventArgs.Empty);

            public void SelectMaterial(ConnectionMaterial material) =>
                SelectedConnectionMaterialChanged?.Invoke(this, new SelectedConnectionMaterialChangedEventArgs(material));
        }

        class SilentAudio : IGameAudioPlayer
        {
            public void PlayPivotBuildingSound() { }
            public void PlayWheelBuildingSound() { }
            public void PlayComponentRemovedSound() { }
            public void PlayConsumeStarSound() { }
            public void PlayTapSound() { }
            public void StartGameMusic() { }
            public void StopGameMusic() { }
        }

        /// <summary>
        /// The building part of the game scene, wired as the composition root does, updated in the router's order.
        /// </summary>
        class BuildScene
        {
            public readonly FakeBuildingUI UI = new FakeBuildingUI();
            public readonly BuildComponentRepository Repository = new BuildComponentRepository(new MarvinPivotPositionProvider());
            public readonly DivisionComponentsPersistentHandler Persistence;
            public readonly ComponentSelection Selection;
            public GameObject Parts, AddWheelButton;
            readonly IUpdatable[] _updatables;
            Camera _camera;
            RectTransform _area;

            public BuildScene(Player player, Division division)
            {
                var prefabs = new GameObject("Prefabs").AddComponent<PrefabContainer>();
                var parents = new GameObject("Parents").AddComponent<ParentObjectContainer>();
                var tutorial = new GameObject("Tutorial").AddComponent<TutorialObjectContainer>();
                var switcher = new GameObject("Switcher").AddComponent<GameUISwitcher>();
                var mass = new GameObject("Mass").AddComponent<MassConfiguration>();
                EngineLoop.Build(() =>
                {
                    _camera = new GameObject("BuildingCamera").AddComponent<Camera>();
                    _camera.transform.position = new Vector3(0, 0, -10);
                    _area = (RectTransform)new GameObject("BuildArea", typeof(RectTransform)).transform;
                    _area.localScale = Vector3.one * 0.01f;
                    _area.sizeDelta = new Vector2(900, 450);
                    Parts = new GameObject("Parts");
                    Parts.transform.SetParent(_area, false);
                    AddWheelButton = new GameObject("AddWheelButton");
                    foreach (var field in typeof(PrefabContainer).GetFields())
                    {
                        field.SetValue(prefabs, EngineLoop.NewPrefab(field.Name, go =>
                        {
                            var ring = new GameObject("Selector");
                            ring.transform.SetParent(go.transform);
                            ring.AddComponent<SelectorComponent>().SelectorRenderer = ring.AddComponent<SpriteRenderer>();
                        }));
                    }
                    foreach (var field in typeof(GameUISwitcher).GetFields())
                    {
                        field.SetValue(switcher, new GameObject(field.Name));
                    }
                    parents.ComponentParentObject = Parts;
                    tutorial.AddWheelButtonTransform = AddWheelButton.transform;
                    tutorial.FingerObjectPrefab = EngineLoop.NewPrefab("Finger");
                    mass.MarvinMass = 50;
                    mass.PivotMass = 2;
                    mass.WheelMass = 5;
                    mass.SteelMassPerUnit = 0.1;
                });

                var audio = new SilentAudio();
                var levels = player.ComponentLevels;
                var solver = new ComponentsInPositionSolver(Repository);
                var grid = new BuildingGrid();
                var snapper = new Snapper(grid);
                Selection = new ComponentSelection(Repository, audio);
                var validator = new NewWheelPositionValidator(Repository, levels);
                var picker = new PressingStrategyPicker(solver, Selection, new PivotMovingStrategy(solver, snapper),
                    new PivotConnectingStrategy(Repository, solver, snapper, Selection, levels, audio),
                    new ComponentSelectingStrategy(solver, Selection),
                    new WheelPlacingStrategy(() => new WheelBuilder(Repository, validator, audio)));
                var input = new SimulatableInputProvider(new BuildAreaInputProvider(new MouseInputProvider(), _area, _camera));
                var sessions = new PressingSessionManager(input);
                var pressing = new ComponentPressingManager(input, sessions, picker, _area, UI);
                Persistence = new DivisionComponentsPersistentHandler(Repository, new BuildComponentSerializer(), division);
                new BuildComponentListener(Repository, prefabs, parents, new BuildComponentScaleProvider(parents), new LayerOptimizer(new[] { 0, -1, 1 }.ToList()), Selection);
                new BuildingUIController(UI, player, division, levels, Repository, Selection, pressing, sessions, picker, grid);
                var initializer = new GameSceneInitializer(Persistence, Repository, new TutorialExecuter(tutorial, Repository), switcher, UI, player);
                _updatables = new IUpdatable[] { pressing, sessions, initializer, input, new VisualMassUpdater(Repository, mass, UI) };
            }

            public void Frame()
            {
                foreach (var updatable in _updatables) updatable.Update();
                EngineLoop.Tick(1 / 60f);
            }

            public void Press(Vector from, params Vector[] path)
            {
                PointAt(from);
                Input.PressMouseButton(0);
                Frame();
                foreach (var position in path)
                {
                    PointAt(position);
                    Frame();
                }
                Input.ReleaseMouseButton(0);
                Frame();
                Frame();
            }

            public void AddWheel(Vector at)
            {
                UI.Raise("StartAddingWheelRequested");
                Press(at);
            }

            void PointAt(Vector position) =>
                Input.SetMousePosition(_camera.WorldToScreenPoint(_area.TransformPoint(new Vector3((float)position.X, (float)position.Y, 0))));
        }

        readonly string _dataPath = Path.Combine(Path.GetTempPath(), "TelteZoBuildingTests" + Guid.NewGuid());
        readonly Player _player = TestGameDataContainer.GetTestPlayer();
        readonly BuildScene _scene;
        readonly Pivot _left, _right;
        static readonly Vector Free = new Vector(-200, -150);

        public GameBuildingTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(_dataPath);
            Application.SetDataPaths(_dataPath, null);
            _scene = new BuildScene(_player, _player.Division);
            _scene.Frame();
            _left = _scene.Repository.Pivots.First();
            _right = _scene.Repository.Pivots.Last();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Application.SetDataPaths(null, null);
            Directory.Delete(_dataPath, true);
        }

        static bool Near(Vector a, Vector b) => a.DistanceTo(b) < 0.5;

        [Fact]
        public void PressOnPivotDrawsBarShownStretchedAndWeighed()
        {
            _scene.Press(_left.Position, new Vector(-100, -100), Free);

            var bar = Assert.IsType<SteelBar>(_scene.Repository.Bars.Single());
            Assert.Same(_left, bar.Start);
            Assert.True(Near(Free, bar.End.Position));
            Assert.Equal(_scene.Repository.Components.Count, _scene.Parts.transform.childCount);
            var barObject = _scene.Parts.transform.Cast<Transform>().Single(t => Math.Abs(t.localScale.x - bar.Length) < 0.01);
            Assert.Equal(bar.Position.X, barObject.localPosition.x, 1);
            Assert.Equal((int)Math.Round(50 + 3 * 2 + bar.Length * 0.1), _scene.UI.Mass);
        }

        [Fact]
        public void PressOnEmptyGroundMovesNothingAndZoomModeStopsBuilding()
        {
            var positions = _scene.Repository.Components.Select(c => c.Position).ToList();
            _scene.Press(new Vector(300, 150), new Vector(100, 100), _left.Position);
            _scene.UI.Raise("DisableBuildRequested");
            _scene.Press(_left.Position, Free);

            Assert.Equal(positions, _scene.Repository.Components.Select(c => c.Position));
            Assert.Null(_scene.Selection.Selected);

            _scene.UI.Raise("EnableBuildRequested");
            _scene.Press(_left.Position, Free);
            Assert.Single(_scene.Repository.Bars);
        }

        [Fact]
        public void WheelPastTheLevelsCountIsRefusedAndTheFirstEndsTheTutorial()
        {
            Assert.Equal(1, _scene.AddWheelButton.transform.childCount);
            _scene.AddWheel(_left.Position);
            Assert.Equal(0, _scene.AddWheelButton.transform.childCount);
            _scene.AddWheel(_right.Position);
            Assert.Equal(0, _scene.UI.Wheels);

            _scene.Press(_left.Position, Free);
            _scene.AddWheel(Free);

            Assert.Equal(new[] { _left, _right }, _scene.Repository.Wheels.Select(w => w.Pivot));
            Assert.DoesNotContain(_scene.Repository.Components, c => c.IsTemporary);
            Assert.Equal(0, _scene.UI.Wheels);
        }

        [Fact]
        public void RemovingTheSelectedPivotTakesItsPartsAndUpdatesTheCounters()
        {
            _scene.UI.SelectMaterial(ConnectionMaterial.Spring);
            _scene.Press(_left.Position, Free);
            _scene.AddWheel(Free);
            Assert.Equal((1, 1), (_scene.UI.Wheels, _scene.UI.Springs));

            var pivot = _scene.Repository.Pivots.Last();
            _scene.Press(pivot.Position);
            Assert.True(_scene.UI.RemoveVisible);
            Assert.True(_scene.Parts.transform.Cast<Transform>().Single(t => t.GetComponentInChildren<SpriteRenderer>().enabled).localPosition.x < -150);

            _scene.UI.Raise("RemoveSelectedComponentRequested");
            _scene.Frame();

            Assert.Equal((2, 2, false), (_scene.UI.Wheels, _scene.UI.Springs, _scene.UI.RemoveVisible));
            Assert.Equal(3, _scene.Parts.transform.childCount);
        }

        [Theory]
        [InlineData(1, 6)]
        [InlineData(2, 3)]
        public void BuildIsSavedOnLeavingAndComesBackInItsDivisionOnly(int divisionId, int expectedPartCount)
        {
            _scene.Press(_left.Position, Free);
            _scene.AddWheel(Free);
            SceneManager.Register(SceneSwitcher.MainMenuSceneName, () => { });
            new SceneSwitcher(_scene.Persistence).SwitchToMainMenuScene();
            EngineLoop.Reset();

            var scene = new BuildScene(_player, new Division { Id = divisionId });
            scene.Frame();

            Assert.Equal(expectedPartCount, scene.Repository.Components.Count);
            Assert.Equal(expectedPartCount, scene.Parts.transform.childCount);
            if (divisionId == 1)
            {
                var wheel = scene.Repository.Wheels.Single();
                Assert.True(Near(Free, wheel.Position));
                Assert.Same(wheel.Pivot, scene.Repository.Bars.Single().End);
            }
        }
    }
}
