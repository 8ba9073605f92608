using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Common.ModeSwitching;
using TelteZo.App.Game.Common.Shared.Inputs;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Driving;
using TelteZo.App.Game.Driving.Cameras;
using TelteZo.App.Game.Driving.Controlling;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Game.Driving.Opponents;
using TelteZo.App.Game.Driving.Persistence;
using TelteZo.App.Game.Driving.Recording;
using TelteZo.App.Game.Driving.Stages;
using TelteZo.App.Game.Driving.UI;
using TelteZo.App.Game.Misc;
using TelteZo.App.Game.Results;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Results;
using TelteZo.Infrastructure.DataAccess.Drives;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.ServiceAccess;
using TelteZo.UI.Game.Building;
using TelteZo.UI.Game.Driving;
using UnityEngine;
using Xunit;
using TaskFactory = TelteZo.App.Shared.Threading.Factories.TaskFactory;

namespace TelteZo.Tests
{
    public class GameDrivingTests : IDisposable
    {
        /// <summary>Any interface: records calls, answers with Answer or defaults, raises its events.</summary>
        public class Fake<T> : DispatchProxy where T : class
        {
            public readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();
            public Func<string, object> Answer = name => null;
            readonly Dictionary<string, Delegate> _events = new Dictionary<string, Delegate>();

            public static (T, Fake<T>) New() { var p = Create<T, Fake<T>>(); return (p, (Fake<T>)(object)p); }
            public int Count(string name) => Calls.Count(c => c.Name == name);
            public object Arg(string name) => Calls.Last(c => c.Name == name).Args[0];
            public void Raise(string name, EventArgs e = null) => _events.GetValueOrDefault(name)?.DynamicInvoke(this, e ?? EventArgs.Empty);

            protected override object Invoke(MethodInfo m, object[] args)
            {
                var name = m.Name.Substring(m.Name.IndexOf('_') + 1);
                if (m.Name.StartsWith("add_")) _events[name] = Delegate.Combine(_events.GetValueOrDefault(name), (Delegate)args[0]);
                else Calls.Add((m.Name, args));
                return Answer(m.Name) ?? (m.ReturnType.IsValueType && m.ReturnType != typeof(void) ? Activator.CreateInstance(m.ReturnType) : null);
            }
        }

        class Pointer : InputProvider
        {
            public bool Down;
            public override Vector3 GetInputPosition() => new Vector3(1000, 300, 0);
            public override bool IsInputDown() => Down;
        }

        readonly Division _division = new Division { Id = 1, NextShareTime = DateTime.UtcNow.AddHours(1), RewardConfiguration = new DivisionRewardConfiguration { RewardOfFirst = 50, RewardOfSecond = 20, RewardOfThird = 10 } };
        readonly Player _player;
        readonly Pointer _pointer = new Pointer();
        readonly DrivingTimer _timer = new DrivingTimer();
        readonly IBuildingUI _buildingUI; readonly Fake<IBuildingUI> _buildingFake;
        readonly IDrivingUI _drivingUI; readonly Fake<IDrivingUI> _drivingFake;
        readonly IResultsUI _resultsUI; readonly Fake<IResultsUI> _resultsFake;
        readonly IGameUISwitcher _uiSwitcher; readonly Fake<IGameUISwitcher> _uiSwitcherFake;
        readonly IDriveDataService _driveData; readonly Fake<IDriveDataService> _driveDataFake;
        readonly ITaskedGameServiceClient _client; readonly Fake<ITaskedGameServiceClient> _clientFake;
        GameObject _built;
        DamageCalculator _damage;
        RoverDriver _driver;
        GameModeSwitcher _switcher;
        DriveManager _manager;
        DrivingUIController _drivingUIController;

        public GameDrivingTests()
        {
            EngineLoop.Reset();
            Application.SetDataPaths(Directory.CreateTempSubdirectory().FullName, null);
            _player = new Player { Id = 1, Division = _division, Money = new Money(100), RemainingRacesInCurrentShare = 3 };
            _player.SetPractiseDivisions(new Division[0]);
            (_buildingUI, _buildingFake) = Fake<IBuildingUI>.New();
            (_drivingUI, _drivingFake) = Fake<IDrivingUI>.New();
            (_resultsUI, _resultsFake) = Fake<IResultsUI>.New();
            (_uiSwitcher, _uiSwitcherFake) = Fake<IGameUISwitcher>.New();
            (_driveData, _driveDataFake) = Fake<IDriveDataService>.New();
            (_client, _clientFake) = Fake<ITaskedGameServiceClient>.New();
        }

        /// <summary>The drive's part of the game scene, as the scene's objects and the container would make it.</summary>
        void Compose(ITaskedGameServiceClient client = null)
        {
            client = client ?? _client;
            var parents = new GameObject("Parents").AddComponent<ParentObjectContainer>();
            _built = parents.ComponentParentObject = new GameObject("Components");
            var marvin = new GameObject("Marvin", typeof(Rigidbody2D), typeof(Collider2D), typeof(MarvinExpressionController));
            marvin.GetComponent<MarvinExpressionController>().Face = marvin.AddComponent<SpriteRenderer>();
            new GameObject("Wheel", typeof(Rigidbody2D), typeof(Collider2D), typeof(HingeJoint2D)).transform.SetParent(_built.transform);
            marvin.transform.SetParent(_built.transform);
            Resources.Register("Prefabs/Stages/Stage_1", EngineLoop.NewPrefab("Stage", go =>
            {
                go.AddComponent<Collider2D>().isTrigger = true;
                go.AddComponent<GoalDetector>();
            }));
            var prefabs = new GameObject("Prefabs").AddComponent<PrefabContainer>();
            prefabs.OpponentPrefab = EngineLoop.NewPrefab("Opponent");
            var config = new GameObject("Config").AddComponent<DrivingConfiguration>();
            var cameras = new[] { new GameObject("BuildingCamera").AddComponent<Camera>(), new GameObject("DrivingCamera").AddComponent<Camera>() };
            var playerData = Fake<IPlayerDataService>.New().Item1;

            var levels = ComponentLevels.CreateStartStateLevels();
            _damage = new DamageCalculator(levels, config);
            _driver = new RoverDriver(levels, config, Fake<IMotorSoundHandler>.New().Item1, _drivingUI, _pointer);
            _switcher = new GameModeSwitcher(_uiSwitcher, new CameraSwitcher(cameras[0], cameras[1]), parents, Fake<IGameAudioPlayer>.New().Item1);
            var stageLoader = new StageLoader(_division);
            for (var load = stageLoader.BeginLoadStage(); load.MoveNext();) { }
            _manager = new DriveManager(_player, _division, _buildingUI, client, _driveData, playerData, _switcher, stageLoader,
                _driver, _damage, _timer, new DriveRecorder(), new OpponentReplayer(prefabs), new DrivingCameraMover(cameras[1]));
            _drivingUIController = new DrivingUIController(_drivingUI, _manager, _damage, _timer);
            var results = new ResultsUIController(_resultsUI, _buildingUI, _player, _division, _manager, client, playerData);
            new DriveFinishedEventListenersRouter(_manager, results, new RateDialogShower(_buildingUI), client, _driveData);
        }

        public void Dispose() => EngineLoop.Reset();

        static List<Player> Opponents(params int[] seconds) => seconds.Select((s, i) => new Player
        {
            Id = 10 + i,
            // Given last first: the replay orders them by time.
            BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(s), Transforms = { new TransformSnapshot { X = 100, SecondsFromStart = s }, new TransformSnapshot() } }
        }).ToList();

        GameObject DrivenMarvin => _switcher.DrivenRover.GetComponentInChildren<MarvinExpressionController>().gameObject;

        void Frames(int count, float x0 = 0)
        {
            for (var i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.1f);
                DrivenMarvin.transform.position = new Vector3(x0 + i, 0, 0);
                _damage.FixedUpdate(); _driver.FixedUpdate(); _timer.Update(); _drivingUIController.Update();
            }
        }

        void StartRace(params int[] opponentSeconds)
        {
            _buildingFake.Raise("StartRacingRequested");
            _clientFake.Raise("OpponentsLoadingFinished", new OpponentsLoadingFinishedEventArgs(Opponents(opponentSeconds), null));
            _drivingFake.Raise("CountdownEnded");
        }

        void ReachGoal() => EngineLoop.RaiseTrigger("Enter", UnityEngine.Object.FindObjectOfType<GoalDetector>().GetComponent<Collider2D>(), DrivenMarvin.GetComponent<Collider2D>());

        DriveResult Result => (DriveResult)_resultsFake.Arg("ShowResultsUI");

        [Fact]
        public void RaceFromGoThroughGoalToResultsAndBackToBuilding()
        {
            Compose();
            _buildingFake.Raise("StartRacingRequested");
            Assert.Equal(2, _player.RemainingRacesInCurrentShare);
            _clientFake.Raise("OpponentsLoadingFinished", new OpponentsLoadingFinishedEventArgs(Opponents(5, 15, 25), null));
            Assert.False(_built.activeSelf);
            Assert.Equal(1, _drivingFake.Count("StartCountdown"));
            _drivingFake.Raise("CountdownEnded");

            _pointer.Down = true;
            Frames(25);
            Assert.True(_switcher.DrivenRover.GetComponentInChildren<HingeJoint2D>().motor.motorSpeed < 0);
            Assert.Equal(1, _drivingFake.Arg("SetAcceleratingDirection"));
            var opponent = GameObject.Find("Opponent(Clone)");
            Assert.InRange(opponent.transform.position.x, 49f, 51f);
            Frames(75, 25);
            ReachGoal();

            Assert.Equal(2, Result.PlayerRankingInThisDrive);
            Assert.Equal(new Money(20), Result.EarnedMoney);
            Assert.Equal(new Money(120), _player.Money);
            var transforms = _player.BestDrive.Transforms;
            Assert.Equal(transforms.OrderBy(t => t.SecondsFromStart), transforms);
            Assert.Equal(_player.BestDrive.ElapsedTime.TotalSeconds, transforms.Last().SecondsFromStart, 3);
            Assert.Equal(99, transforms.Last().X);
            Assert.Equal(1, _clientFake.Count("BeginCalculateAndSavePostDriveData"));

            _clientFake.Raise("PostDriveDataCalculatingFinished", new RemoteServiceOperationFinishedArgs(null));
            Assert.Equal(1, _resultsFake.Count("SetRecalculatedResults"));
            Assert.Same(_player.BestDrive, _clientFake.Arg("BeginSaveTransformsDrive"));

            _resultsFake.Raise("ContinueRequested");
            EngineLoop.Tick(0.1f);
            Assert.True(_built.activeSelf);
            Assert.Null(GameObject.Find("Opponent(Clone)"));
            Assert.Equal("SwitchToBuildingUI", _uiSwitcherFake.Calls.Last().Name);
        }

        [Theory]
        [InlineData(new[] { 5, 15, 25 }, 1, 50)]
        [InlineData(new[] { 5, 15, 25 }, 100, 20)]
        [InlineData(new[] { 5, 6, 7 }, 100, 0)]
        [InlineData(new[] { 15, 25 }, 1, 0)]
        public void RaceIsRankedByTimeAmongOpponentsAndPaysTheDivisionsReward(int[] opponentSeconds, int frames, int prize)
        {
            Compose();
            StartRace(opponentSeconds);
            Frames(frames);
            ReachGoal();
            Assert.Equal(1 + opponentSeconds.Count(s => s < frames / 10.0), Result.PlayerRankingInThisDrive);
            Assert.Equal(new Money(prize), Result.EarnedMoney);
            Assert.Equal(prize > 0, _player.HasEarnedMoneyFromRace);
        }

        [Fact]
        public void HitsFromOutsideTheRoverCostHealthUntilItIsDestroyedWithoutRankingOrPrize()
        {
            Compose();
            StartRace(15, 25, 35);
            var ground = new GameObject("Ground", typeof(Collider2D)).GetComponent<Collider2D>();
            var ownWheel = _switcher.DrivenRover.GetComponentInChildren<HingeJoint2D>().GetComponent<Collider2D>();
            EngineLoop.RaiseCollision("Enter", DrivenMarvin.GetComponent<Collider2D>(), ownWheel, new Vector2(50, 0), Vector2.zero);
            EngineLoop.RaiseCollision("Enter", DrivenMarvin.GetComponent<Collider2D>(), ground, new Vector2(0, 10), Vector2.zero);
            Frames(1);
            Assert.Equal(1 - 10 * 0.02 * (1 - 0.04f), _damage.Health, 4);

            EngineLoop.RaiseCollision("Enter", DrivenMarvin.GetComponent<Collider2D>(), ground, new Vector2(0, 60), Vector2.zero);
            Frames(1);
            Assert.True(Result.RoverDestroyed);
            Assert.Equal(0, Result.PlayerRankingInThisDrive);
            Assert.Equal(Money.Zero, Result.EarnedMoney);
            Assert.Null(_player.BestDrive);
            Assert.Equal(1, _clientFake.Count("BeginCalculateAndSavePostDriveData"));
        }

        [Fact]
        public void PractiseUsesNoRaceShowsOwnBestDriveAndQualifies()
        {
            Compose();
            _driveDataFake.Answer = name => Opponents(8)[0].BestDrive.Transforms;
            _buildingFake.Raise("StartPractisingRequested");
            Assert.Equal(3, _player.RemainingRacesInCurrentShare);
            Assert.Equal(0, _clientFake.Count("BeginLoadOpponentsForPlayer"));
            Assert.NotNull(GameObject.Find("Opponent(Clone)"));

            _drivingFake.Raise("CountdownEnded");
            Frames(20);
            ReachGoal();
            Assert.False(Result.WasRacing);
            Assert.Equal(0, Result.PlayerRankingInThisDrive);
            Assert.Contains(_division, _player.AlreadyPractisedDivisions);
            Assert.Equal(0, _clientFake.Count("BeginCalculateAndSavePostDriveData"));
            _resultsFake.Raise("ContinueRequested");
            Assert.Equal(1, _buildingFake.Count("ShowPassedQualificationNote"));

            _player.RemainingRacesInCurrentShare = 0;
            _buildingFake.Raise("StartRacingRequested");
            Assert.Equal(0, _clientFake.Count("BeginLoadOpponentsForPlayer"));
        }

        [Fact]
        public void OfflineRaceIsDrivenAloneAndTheFailedRecalculationIsNotedWithTheBestDriveKeptHere()
        {
            var (gameService, gameServiceFake) = Fake<IGameServiceClient>.New();
            gameServiceFake.Answer = name => throw new TimeoutException("offline");
            var taskFactory = new TaskFactory();
            Compose(new TaskedGameServiceClient(gameService, taskFactory, _driveData));
            void Pump(Func<bool> done) { for (var i = 0; i < 500 && !done(); i++) { taskFactory.Update(); Thread.Sleep(10); } }

            _buildingFake.Raise("StartRacingRequested");
            Pump(() => _drivingFake.Count("StartCountdown") > 0);
            Assert.Empty(_manager.Opponents);
            _drivingFake.Raise("CountdownEnded");
            Frames(10);
            ReachGoal();
            Assert.Equal(1, Result.PlayerRankingInThisDrive);
            Pump(() => _resultsFake.Count("CalculatingPostDriveDataFailed") > 0);

            Assert.Equal(1, _resultsFake.Count("CalculatingPostDriveDataFailed"));
            Assert.Equal(0, _resultsFake.Count("SetRecalculatedResults"));
            Assert.Same(_player.BestDrive, _driveDataFake.Arg("SaveTransformsOfDrive"));
            Assert.Equal(0, gameServiceFake.Count("SaveDriveTransforms"));
        }
    }
}
