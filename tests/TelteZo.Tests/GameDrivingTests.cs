/*
 * Drives the rover's race and practise flow end to end without the host. Compose wires the real
 * drive, damage, timer, mode-switching and results classes to Fake proxies for the UIs and
 * services. Each test then raises the fakes' events in the game's order (start request, opponents
 * loaded, countdown ended), steps frames by hand and fires the goal trigger or collisions.
 * Assertions read the calls the fakes logged, the player's state and the scene's objects. The
 * engine loop is reset on construction and in Dispose, and each test gets its own temporary data
 * directory.
 */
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

namespace TelteZo.Tests;

public class GameDrivingTests : IDisposable
{
    // Any interface: records calls, answers with Answer or defaults, raises its events.
    public class Fake<T> : DispatchProxy where T : class
    {
        /// <summary>
        /// Every member call except an event subscription is logged under its full name, so tests
        /// ask for names such as "ShowResultsUI".
        /// </summary>
        public readonly List<(string Name, object[] Args)> Calls = new();
        /// <summary>
        /// Consulted on each call after it is logged. A null answer falls back to the member's
        /// default, and throwing here makes the call throw into the code under test.
        /// </summary>
        public Func<string, object> Answer = name => null;
        readonly Dictionary<string, Delegate> _events = new();

        /// <summary>
        /// DispatchProxy.Create builds a proxy type implementing T. The cast through object gives
        /// the fake back, so tests can reach Calls and Raise.
        /// </summary>
        public static Fake<T> New() => (Fake<T>)(object)Create<T, Fake<T>>();
        public T It => (T)(object)this;
        public int Count(string name) => Calls.Count(c => c.Name == name);
        /// <summary>
        /// Returns the first argument of the latest call of that name. LINQ's Last throws if the
        /// member was never called, so this also asserts that the call happened.
        /// </summary>
        public object Arg(string name) => Calls.Last(c => c.Name == name).Args[0];
        /// <summary>
        /// Runs every handler combined for the event, with the fake as sender. With no subscriber
        /// this does nothing.
        /// </summary>
        public void Raise(string name, EventArgs e = null) => _events.GetValueOrDefault(name)?.DynamicInvoke(this, e ?? EventArgs.Empty);

        protected override object Invoke(MethodInfo m, object[] args)
        {
            // Stripping "add_" stores handlers under the bare event name that Raise uses. For
            // other members the value goes unused.
            var name = m.Name.Substring(4);
            // Delegate.Combine keeps earlier subscribers, so every listener on one event runs.
            if (m.Name.StartsWith("add_")) _events[name] = Delegate.Combine(_events.GetValueOrDefault(name), (Delegate)args[0]);
            else Calls.Add((m.Name, args));
            // Value-type results such as bool or int get their zero value, since null cannot
            // unbox. Void and reference results get null.
            return Answer(m.Name) ?? (m.ReturnType.IsValueType && m.ReturnType != typeof(void) ? Activator.CreateInstance(m.ReturnType) : null);
        }
    }

    /// <summary>
    /// Gives a fixed screen position of (1000, 300); tests press and release through Down.
    /// </summary>
    class Pointer : InputProvider
    {
        public bool Down;
        public override Vector3 GetInputPosition() => new Vector3(1000, 300, 0);
        public override bool IsInputDown() => Down;
    }

    /// <summary>
    /// Pays 50, 20 and 10 for the top three places.
    /// </summary>
    readonly Division _division = new() { Id = 1, NextShareTime = DateTime.UtcNow.AddHours(1),
        RewardConfiguration = new() { RewardOfFirst = 50, RewardOfSecond = 20, RewardOfThird = 10 } };
    readonly Player _player;
    readonly Pointer _pointer = new();
    readonly DrivingTimer _timer = new();
    readonly Fake<IBuildingUI> _buildingUI = Fake<IBuildingUI>.New();
    readonly Fake<IDrivingUI> _drivingUI = Fake<IDrivingUI>.New();
    readonly Fake<IResultsUI> _resultsUI = Fake<IResultsUI>.New();
    readonly Fake<IGameUISwitcher> _uiSwitcher = Fake<IGameUISwitcher>.New();
    readonly Fake<ITaskedGameServiceClient> _client = Fake<ITaskedGameServiceClient>.New();
    readonly Fake<IDriveDataService> _driveData = Fake<IDriveDataService>.New();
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
        // Each test starts with 100 money and three races left in the share.
        _player = new Player { Id = 1, Division = _division, Money = new Money(100), RemainingRacesInCurrentShare = 3 };
        _player.SetPractiseDivisions(new Division[0]);
    }

    public void Dispose() => EngineLoop.Reset();

    // The drive's part of the game scene, as the scene's objects and the container make it.
    void Compose(ITaskedGameServiceClient client = null)
    {
        // _built is the building-mode parent of the parts; tests check that it goes inactive for a
        // drive and comes back after Continue.
        var parents = new GameObject("Parents").AddComponent<ParentObjectContainer>();
        _built = parents.ComponentParentObject = new GameObject("Components");
        // Marvin's collider is the one that Frames moves and that hits and the goal trigger use.
        var marvin = new GameObject("Marvin", typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer)).AddComponent<MarvinExpressionController>();
        marvin.Face = marvin.GetComponent<SpriteRenderer>();
        marvin.transform.SetParent(_built.transform);
        // The wheel's hinge motor shows the driver's throttle, and its collider is the rover's own
        // part in the damage test.
        new GameObject("Wheel", typeof(Rigidbody2D), typeof(Collider2D), typeof(HingeJoint2D)).transform.SetParent(_built.transform);
        // The stage prefab carries the goal detector on a trigger collider, which ReachGoal finds
        // in the scene.
        Resources.Register("Prefabs/Stages/Stage_1", EngineLoop.NewPrefab("Stage", go => go.AddComponent<GoalDetector>().gameObject.AddComponent<Collider2D>().isTrigger = true));
        var prefabs = new GameObject("Prefabs").AddComponent<PrefabContainer>();
        prefabs.OpponentPrefab = EngineLoop.NewPrefab("Opponent");
        var config = new GameObject("Config").AddComponent<DrivingConfiguration>();
        var camera = new GameObject("DrivingCamera").AddComponent<Camera>();
        var playerData = Fake<IPlayerDataService>.New().It;
        var levels = ComponentLevels.CreateStartStateLevels();
        client ??= _client.It;

        _damage = new DamageCalculator(levels, config);
        _driver = new RoverDriver(levels, config, Fake<IMotorSoundHandler>.New().It, _drivingUI.It, _pointer);
        _switcher = new GameModeSwitcher(_uiSwitcher.It, new CameraSwitcher(new GameObject().AddComponent<Camera>(), camera), parents, Fake<IGameAudioPlayer>.New().It);
        var stageLoader = new StageLoader(_division);
        // Runs the stage-loading enumerator to its end at once, so the stage exists before
        // DriveManager is built.
        for (var load = stageLoader.BeginLoadStage(); load.MoveNext();) { }
        _manager = new DriveManager(_player, _division, _buildingUI.It, client, _driveData.It, playerData, _switcher, stageLoader,
            _driver, _damage, _timer, new DriveRecorder(), new OpponentReplayer(prefabs), new DrivingCameraMover(camera));
        _drivingUIController = new DrivingUIController(_drivingUI.It, _manager, _damage, _timer);
        var results = new ResultsUIController(_resultsUI.It, _buildingUI.It, _player, _division, _manager, client, playerData, _driveData.It);
        // Kept for its wiring only: it links a finished drive to the results and rate-dialog
        // handlers.
        new DriveFinishedEventListenersRouter(_manager, results, new RateDialogShower(_buildingUI.It));
    }

    /// <summary>
    /// Each rival goes from X 0 at 0 s to X 100 at its time s, with Id 10 + s.
    /// </summary>
    static List<Player> Opponents(params int[] seconds) => seconds.Select(s => new Player
    {
        Id = 10 + s, // the last snapshot first: the replay orders them by time
        BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(s), Transforms = { new TransformSnapshot { X = 100, SecondsFromStart = s }, new TransformSnapshot() } }
    }).ToList();

    Collider2D Marvin => _switcher.DrivenRover.GetComponentInChildren<MarvinExpressionController>().GetComponent<Collider2D>();

    /// <summary>
    /// Throws if results were never shown.
    /// </summary>
    DriveResult Result => (DriveResult)_resultsUI.Arg("ShowResultsUI");

    // Frames of 0.1 s with the router's updates; Marvin moves one unit right a frame.
    void Frames(int count, float x = 0)
    {
        // After count frames the timer has run count × 0.1 s and Marvin stands at x + count − 1;
        // Frames(75, 25) ends at X 99.
        for (var i = 0; i < count; i++)
        {
            EngineLoop.Tick(0.1f);
            Marvin.transform.position = new Vector3(x + i, 0, 0);
            _damage.FixedUpdate(); _driver.FixedUpdate(); _timer.Update(); _drivingUIController.Update();
        }
    }

    void StartRace(params int[] opponentSeconds)
    {
        // The countdown's end is what starts the driving.
        _buildingUI.Raise("StartRacingRequested");
        _client.Raise("OpponentsLoadingFinished", new OpponentsLoadingFinishedEventArgs(Opponents(opponentSeconds), null));
        _drivingUI.Raise("CountdownEnded");
    }

    void ReachGoal() => EngineLoop.RaiseTrigger("Enter", UnityEngine.Object.FindObjectOfType<GoalDetector>().GetComponent<Collider2D>(), Marvin);

    void Hit(Collider2D other, float speed) => EngineLoop.RaiseCollision("Enter", Marvin, other, new Vector2(0, speed), Vector2.zero);

    [Fact]
    public void RaceFromGoThroughTheGoalToResultsAndBackToBuilding()
    {
        Compose();
        _buildingUI.Raise("StartRacingRequested");
        // Asking to race takes a race at once, from 3 to 2, and saves the player.
        Assert.Equal(2, _player.RemainingRacesInCurrentShare);
        Assert.Same(_player, _client.Arg("BeginSavePrimitivePropertiesOfPlayer"));
        _client.Raise("OpponentsLoadingFinished", new OpponentsLoadingFinishedEventArgs(Opponents(5, 15, 25), null));
        Assert.False(_built.activeSelf);
        _drivingUI.Raise("CountdownEnded");
        _pointer.Down = true;
        Frames(25);
        Assert.True(_switcher.DrivenRover.GetComponentInChildren<HingeJoint2D>().motor.motorSpeed < 0);
        Assert.Equal(1, _drivingUI.Arg("SetAcceleratingDirection"));
        // At 2.5 s the 5 s rival is halfway from X 0 to X 100, so at about 50.
        Assert.InRange(GameObject.Find("Opponent(Clone)").transform.position.x, 49f, 51f);
        Frames(75, 25);
        ReachGoal();

        // At 10 s only the 5 s rival is faster, so second place earns 20: 100 + 20 = 120.
        Assert.Equal(new Money(120), _player.Money);
        var transforms = _player.BestDrive.Transforms;
        Assert.Equal(transforms.OrderBy(t => t.SecondsFromStart), transforms);
        Assert.Equal(_player.BestDrive.ElapsedTime.TotalSeconds, transforms.Last().SecondsFromStart, 3);
        Assert.Equal(99, transforms.Last().X);

        _client.Raise("PostDriveDataCalculatingFinished", new RemoteServiceOperationFinishedArgs(null));
        Assert.Equal(1, _resultsUI.Count("SetRecalculatedResults"));
        Assert.Same(_player.BestDrive, _client.Arg("BeginSaveTransformsDrive"));

        _resultsUI.Raise("ContinueRequested");
        // One tick lets the switch back to building run before the checks.
        EngineLoop.Tick(0.1f);
        Assert.True(_built.activeSelf);
        Assert.Null(GameObject.Find("Opponent(Clone)"));
        Assert.Equal("SwitchToBuildingUI", _uiSwitcher.Calls.Last().Name);
    }

    [Theory]
    [InlineData(new[] { 5, 15, 25 }, 1, 50)]
    [InlineData(new[] { 5, 6, 7 }, 100, 0)]
    [InlineData(new[] { 15, 25 }, 1, 0)]
    public void RaceIsRankedByTimeAndPaysTheDivisionsReward(int[] opponentSeconds, int frames, int prize)
    {
        Compose();
        StartRace(opponentSeconds);
        Frames(frames);
        ReachGoal();
        // The rank is 1 plus the rivals faster than frames / 10 s. One frame against 5, 15 and 25
        // s ranks first and pays 50. A hundred frames (10 s) against 5, 6 and 7 s ranks fourth and
        // pays nothing. The two-rival row expects 0 even for first place.
        Assert.Equal(1 + opponentSeconds.Count(s => s < frames / 10.0), Result.PlayerRankingInThisDrive);
        Assert.Equal(new Money(prize), Result.EarnedMoney);
    }

    [Fact]
    public void HitsFromOutsideCostHealthUntilTheRoverIsDestroyed()
    {
        Compose();
        StartRace(15, 25, 35);
        var ground = new GameObject("Ground", typeof(Collider2D)).GetComponent<Collider2D>();
        // A hit from the rover's own wheel costs nothing; only the ground hit at 10 counts.
        Hit(_switcher.DrivenRover.GetComponentInChildren<HingeJoint2D>().GetComponent<Collider2D>(), 50);
        Hit(ground, 10);
        Frames(1);
        // 10 × 0.02 × 0.96 = 0.192, which leaves a health of 0.808.
        Assert.Equal(1 - 10 * 0.02 * (1 - 0.04f), _damage.Health, 4);

        // A hit at 60 destroys the rover, and post-drive data is still requested once.
        Hit(ground, 60);
        Frames(1);
        Assert.True(Result.RoverDestroyed);
        Assert.Equal(0, Result.PlayerRankingInThisDrive);
        Assert.Equal(Money.Zero, Result.EarnedMoney);
        Assert.Null(_player.BestDrive);
        Assert.Equal(1, _client.Count("BeginCalculateAndSavePostDriveData"));
    }

    [Fact]
    public void PractiseUsesNoRaceShowsOwnBestDriveAndQualifies()
    {
        Compose();
        // The drive data service hands back an 8 s drive's transforms for the practise ghost.
        _driveData.Answer = name => Opponents(8)[0].BestDrive.Transforms;
        _buildingUI.Raise("StartPractisingRequested");
        Assert.Equal(3, _player.RemainingRacesInCurrentShare);
        Assert.NotNull(GameObject.Find("Opponent(Clone)"));

        _drivingUI.Raise("CountdownEnded");
        Frames(20);
        ReachGoal();
        Assert.False(Result.WasRacing);
        Assert.Equal(0, Result.PlayerRankingInThisDrive);
        Assert.Contains(_division, _player.AlreadyPractisedDivisions);
        _resultsUI.Raise("ContinueRequested");
        Assert.Equal(1, _buildingUI.Count("ShowPassedQualificationNote"));

        // With no races left, a race request makes no service call at all.
        _player.RemainingRacesInCurrentShare = 0;
        _buildingUI.Raise("StartRacingRequested");
        Assert.Empty(_client.Calls);
    }

    [Fact]
    public void OfflineRaceIsDrivenAloneAndNotesTheFailedRecalculation()
    {
        var gameService = Fake<IGameServiceClient>.New();
        // Every service call throws, as when offline. Calls are logged before Answer runs, so
        // Count still sees attempts.
        gameService.Answer = name => throw new TimeoutException("offline");
        var taskFactory = new TaskFactory();
        Compose(new TaskedGameServiceClient(gameService.It, taskFactory, _driveData.It));
        // Runs the task factory's queued work on this thread for up to 500 rounds of 10 ms, until
        // done holds.
        void Pump(Func<bool> done) { for (var i = 0; i < 500 && !done(); i++) { taskFactory.Update(); Thread.Sleep(10); } }

        _buildingUI.Raise("StartRacingRequested");
        Pump(() => _drivingUI.Count("StartCountdown") > 0);
        Assert.Empty(_manager.Opponents);
        _drivingUI.Raise("CountdownEnded");
        Frames(10);
        ReachGoal();
        Pump(() => _resultsUI.Count("CalculatingPostDriveDataFailed") > 0);
        Assert.Equal(1, _resultsUI.Count("CalculatingPostDriveDataFailed"));

        // The transforms are saved through the local drive data service, and the server's save is
        // never tried.
        Assert.Same(_player.BestDrive, _driveData.Arg("SaveTransformsOfDrive"));
        Assert.Equal(0, gameService.Count("SaveDriveTransforms"));
    }
}
