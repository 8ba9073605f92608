using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.Startup;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Stubs.GameServer;
using TelteZo.UI.Common;
using TelteZo.UI.Game;
using TelteZo.UI.Game.Building;
using TelteZo.UI.Game.DivisionStatistics;
using TelteZo.UI.Game.Driving;
using TelteZo.UI.Game.RoverGallery;
using TelteZo.UI.Game.RoverShop;
using TelteZo.UI.MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static TelteZo.Host.SceneKit;
using Object = UnityEngine.Object;

namespace TelteZo.Host
{
    /// <summary>
    /// The game scene as its scene file holds it: GameLauncher with the components it gets, its
    /// inspector references and the screens; and the host commands only this scene answers (what
    /// the engine's physics would report, and the rover moved while driving, as physics is not
    /// simulated).
    /// </summary>
    public static class GameScene
    {
        public const string Name = SceneSwitcher.GameSceneName;
        /// <summary>How far the stage's goal is from its start, and how fast "drive" moves the rover (world units).</summary>
        public const float GoalDistance = 50f, DrivingSpeed = 5f;

        public static void Build()
        {
            RegisterStage(StaticGameDataContainer.SelectedDivision.Id);
            Node("AudioSource").AddComponent<AudioSource>();
            var launcherObject = Node("GameLauncher");
            var switcher = launcherObject.AddComponent<GameUISwitcher>();

            var buildingCamera = Node("BuildingCamera").AddComponent<Camera>();
            buildingCamera.tag = "MainCamera";
            buildingCamera.orthographic = false;
            buildingCamera.fieldOfView = 10;
            buildingCamera.transform.position = new Vector3(0, 0, -26);
            buildingCamera.gameObject.AddComponent<ZoomHandler>().enabled = false;
            var drivingCamera = Node("DrivingCamera").AddComponent<Camera>();
            drivingCamera.transform.position = new Vector3(0, 0, -10);
            drivingCamera.enabled = false;
            var captureCamera = Node("RoverCaptureCamera").AddComponent<Camera>();
            captureCamera.gameObject.AddComponent<CameraImageCapturer>();

            var area = (RectTransform)Ui("BuildArea", null).transform;
            (area.sizeDelta, area.localScale) = (new Vector2(900, 450), Vector3.one * 0.01f);
            area.gameObject.AddComponent<Image>().enabled = false;
            var components = Node("Components", area);
            Node("BuildingAudioSource").AddComponent<AudioSource>().clip = Clip("Stretch");
            var music = Node("GameMusic").AddComponent<GameMusicManager>();
            (music.Music = music.gameObject.AddComponent<AudioSource>()).clip = Clip("GameMusic");
            var motorSound = Node("MotorSound").AddComponent<MotorSoundHandler>();
            motorSound.gameObject.AddComponent<AudioSource>();

            var canvas = Ui("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>().worldCamera = buildingCamera;
            var messageBox = MainMenuScene.BuildMessageBox(canvas);
            var divisionInfo = BuildDivisionInfoUI(canvas, switcher);
            var menu = BuildMenu(canvas);
            var building = BuildBuildingUI(canvas, area, divisionInfo, messageBox, menu);
            var driving = BuildDrivingUI(canvas);
            var results = BuildResultsUI(canvas, messageBox);
            var shop = BuildRoverShopUI(canvas);
            var gallery = Ui("RoverGalleryUI", canvas, false).AddComponent<RoverGalleryUI>();
            var starShop = MainMenuScene.BuildStarShopUI(canvas);
            var fader = Image("Fader", canvas, 0f);
            fader.raycastTarget = false;

            (gallery.MarvinComponentsParent, gallery.MessageBox, gallery.TapSound) = (components, messageBox, Clip("Tap"));
            gallery.GridParentRect = (RectTransform)Ui("Grid", gallery.transform).transform;
            gallery.GridParentRect.sizeDelta = new Vector2(700, 400);
            gallery.GridParentRect.gameObject.AddComponent<GridLayoutGroup>();
            Button("BackButton", gallery.transform, "Back", switcher.SwitchToBuildingUI);
            var items = gallery.gameObject.AddComponent<GalleryObjectsInstantiater>();
            (items.GalleryItemParentTransform, items.MessageBoxForGalleryObjects, items.AudioSourceForGalleryObjects) = (gallery.GridParentRect, messageBox, gallery.gameObject.AddComponent<AudioSource>());
            items.GalleryItemObjectPrefab = EngineLoop.NewPrefab("GalleryItem", go =>
            {
                var item = go.AddComponent<RoverGalleryItemUI>();
                (item.RoverImage = Image("RoverImage", go.transform)).enabled = false;
                item.AddButton = Button("AddButton", go.transform, "Save rover");
                item.SelectRoverButton = Button("SelectRoverButton", go.transform, "Select");
                item.RemoveButton = Button("RemoveButton", go.transform, "Delete", active: false);
            });

            (switcher.BuildingUI, switcher.BuildingMenuUI, switcher.DrivingUI, switcher.ResultsUI) = (building.gameObject, menu.gameObject, driving.gameObject, results.gameObject);
            (switcher.RoverShopUI, switcher.DivisionInfoUI, switcher.RoverGalleryUI, switcher.StarShopUI) = (shop.gameObject, divisionInfo.gameObject, gallery.gameObject, starShop.gameObject);
            launcherObject.AddComponent<DrivingConfiguration>();
            var mass = launcherObject.AddComponent<MassConfiguration>();
            (mass.MarvinMass, mass.PivotMass, mass.WheelMass, mass.SteelMassPerUnit) = (50, 2, 5, 0.05);
            var shopConfiguration = launcherObject.AddComponent<RoverShopUIConfiguration>();
            shopConfiguration.UpgradeColumnParentTransform = Ui("UpgradeColumns", shop.transform).transform;
            shopConfiguration.UpgradeColumnPrefab = EngineLoop.NewPrefab("UpgradeColumn", go =>
            {
                var column = go.AddComponent<UpgradeColumnUI>();
                column.ColumnImage = go.AddComponent<Image>();
                column.CounterText = Text("CounterText", go.transform);
            });
            shopConfiguration.UpgradeItemPrefab = EngineLoop.NewPrefab("UpgradeItem", go => BuildUpgradeItem(go.AddComponent<UpgradeItemUI>()));
            shopConfiguration.LeveledUpgradeItemPrefab = EngineLoop.NewPrefab("LeveledUpgradeItem", go =>
                BuildUpgradeItem(go.AddComponent<LeveledUpgradeItemUI>()).LevelText = Text("LevelText", go.transform));
            launcherObject.AddComponent<Coroutiner>();
            BuildPrefabs(launcherObject.AddComponent<PrefabContainer>());
            var tutorial = launcherObject.AddComponent<TutorialObjectContainer>();
            tutorial.AddWheelButtonTransform = building.GoButton.transform.parent.Find("AddWheelButton");
            tutorial.FingerObjectPrefab = EngineLoop.NewPrefab("Finger", go => go.AddComponent<TextMeshProUGUI>().text = "(tutorial finger)");
            var parents = launcherObject.AddComponent<ParentObjectContainer>();
            (parents.MasterParentObject, parents.ComponentParentObject) = (area.gameObject, components);
            var audio = launcherObject.AddComponent<GameAudioPlayer>();
            audio.AudioSource = launcherObject.AddComponent<AudioSource>();
            (audio.PivotBuiltAudioClip, audio.WheelBuiltAudioClip, audio.ComponentRemovedAudioClip, audio.ConsumeStarAudioClip, audio.TapAudioClip) =
                (Clip("PivotBuilt"), Clip("WheelBuilt"), Clip("ComponentRemoved"), Clip("ConsumeStar"), Clip("Tap"));
            launcherObject.AddComponent<GameSceneFader>().ImageToFade = fader;

            var launcher = launcherObject.AddComponent<GameLauncher>();
            (launcher.BuildingCamera, launcher.DrivingCamera, launcher.RoverCaptureCamera, launcher.BuildAreaTransform) = (buildingCamera, drivingCamera, captureCamera, area);
            (launcher.StarShopUI, launcher.BuildingUI, launcher.DivisionInfoUI, launcher.RoverGalleryUI, launcher.GalleryObjectsInstantiater) = (starShop, building, divisionInfo, gallery, items);
            (launcher.BuildingMenuUI, launcher.DrivingUI, launcher.RoverShopUI, launcher.ResultsUI, launcher.MotorSoundHandler) = (menu, driving, shop, results, motorSound);
        }

        private static BuildingMenuUI BuildMenu(Transform canvas)
        {
            var menu = Ui("BuildingMenuUI", canvas, false).AddComponent<BuildingMenuUI>();
            (menu.AudioSource, menu.MainMenuButtonTapSound) = (menu.gameObject.AddComponent<AudioSource>(), Clip("Tap"));
            Button("MainMenuButton", menu.transform, "Main menu", menu.ShowMainMenu);
            Button("ShopButton", menu.transform, "Rover shop", menu.ShowShop);
            menu.DivisionInfoButton = Button("DivisionInfoButton", menu.transform, "Division info", menu.ShowDivisionInfo);
            Button("GalleryButton", menu.transform, "Gallery", menu.ShowRoverGallery);
            return menu;
        }

        private static BuildingUI BuildBuildingUI(Transform canvas, RectTransform area, DivisionInfoUI divisionInfo, MessageBox messageBox, BuildingMenuUI menu)
        {
            var ui = Ui("BuildingUI", canvas, false).AddComponent<BuildingUI>();
            var t = ui.transform;
            (ui.UIAnimationController, ui.AudioSource, ui.ButtonTapAudioClip) = (ui.gameObject.AddComponent<Animator>(), ui.gameObject.AddComponent<AudioSource>(), Clip("Tap"));
            (ui.BuildArea, ui.DivisionInfoUI, ui.MessageBox) = (area, divisionInfo, messageBox);
            ui.BuildingGridCanvas = Ui("BuildingGridCanvas", t).transform;
            var panel = ui.BuildingPanel = Ui("BuildingPanel", t).transform;
            ui.WheelCounter = Text("WheelCounter", panel);
            ui.SpringCounter = Text("SpringCounter", panel);
            ui.MassText = Text("MassText", panel);
            ui.RemainingRacesCounter = Text("RemainingRacesCounter", panel);
            ui.MoneyText = Text("MoneyText", panel);
            ui.StarsText = Text("StarsText", panel);
            ui.ZeroRacesHelpText = Ui("ZeroRacesHelpText", t, false).AddComponent<TextMeshPro>();

            var buttons = Ui("Buttons", t).transform;
            Button("AddWheelButton", buttons, "Add wheel", ui.StartAddingWheel);
            Button("SteelButton", buttons, "Steel", () => ui.ChangeConnectionMaterial("Steel"));
            Button("SpringButton", buttons, "Spring", () => ui.ChangeConnectionMaterial("Spring"));
            ui.GridButton = Toggle("GridButton", buttons, "Grid", ui.ToggleGrid);
            ui.ZoomButton = Toggle("ZoomButton", buttons, "Zoom", ui.ToggleZoom);
            ui.RemoveButton = Button("RemoveButton", buttons, "Remove", ui.RemoveSelectedComponent);
            ui.BuyMoreRacesButton = Button("BuyMoreRacesButton", buttons, "Buy 5 races for 3 stars", ui.OnBuyMoreRacesButtonClicked);
            ui.PractiseButton = Button("PractiseButton", buttons, "Practise", ui.OnPractiseButtonClick);
            ui.GoButton = Button("GoButton", buttons, "GO", ui.OnGoButtonClick);
            ui.ResetBuildButton = Button("ResetBuildButton", menu.transform, "Reset build", menu.ResetBuild);
            menu.transform.Find("ShopButton").GetComponent<Button>().onClick.AddListener(ui.RoverShopVisited);

            ui.ZoomModePanel = Ui("ZoomModePanel", t, false).transform;
            Text("ZoomModeText", ui.ZoomModePanel, "Zoom mode: scroll to zoom, drag to look around");
            var notes = Image("UpgradePartsPanel", t, 0.5f, false).transform;
            ui.UpgradePartsPanel = notes.gameObject;
            Image("BuildNoteArrow", notes);
            Image("MenuNoteArrow", notes);
            Button("BuildUpgradeNote", notes, "Earned money? Upgrade your rover in the menu", () => { ui.HideUpgradeNote(); ui.ShowMenuUpgradeNote(); }).transform.localScale = Vector3.zero;
            Button("MenuUpgradeNote", notes, "Tap \"Rover shop\" to upgrade", ui.HideUpgradeNote).transform.localScale = Vector3.zero;
            return ui;
        }

        private static DrivingUI BuildDrivingUI(Transform canvas)
        {
            var ui = Ui("DrivingUI", canvas, false).AddComponent<DrivingUI>();
            var t = ui.transform;
            ui.HealthText = Text("HealthText", t);
            ui.HealthBar = Image("HealthBar", t);
            ui.TimeText = Text("TimeText", t);
            ui.RankingText = Text("RankingText", t);
            ui.CountdownText = Text("CountdownText", t, "", false);
            ui.DrivingControls = Ui("DrivingControls", t, false);
            ui.BackwardPedal = Image("BackwardPedal", ui.DrivingControls.transform, 0.5f);
            ui.ForwardPedal = Image("ForwardPedal", ui.DrivingControls.transform, 0.5f);
            (ui.AudioSource, ui.CountdownClip, ui.GoClip) = (ui.gameObject.AddComponent<AudioSource>(), Clip("Countdown"), Clip("Go"));
            Button("BackButton", t, "Back to building", ui.BackToBuilding);
            return ui;
        }

        private static ResultsUI BuildResultsUI(Transform canvas, MessageBox messageBox)
        {
            var ui = Ui("ResultsUI", canvas, false).AddComponent<ResultsUI>();
            var t = ui.transform;
            ui.ResultsController = ui.gameObject.AddComponent<Animator>();
            ui.ResultsController.TriggerStates["showResults"] = "Show Results";
            ui.Title = Text("Title", t);
            ui.Time = Text("Time", t);
            ui.Health = Text("Health", t);
            ui.PositionImage = Image("PositionImage", t);
            ui.MoneyText = Text("MoneyText", t);
            ui.PrizeText = Text("PrizeText", t);
            BuildDivisionCard(ui, t);
            ui.PercentageSlider = MainMenuScene.Slider<PercentageSlider>(t);
            ui.PlayersTransform = Ui("Players", t).transform;
            ui.PlayerTextPrefab = EngineLoop.NewPrefab("PlayerText", go =>
            {
                Image("Badge", go.transform);
                Text("Rank", go.transform);
            }).AddComponent<TextMeshProUGUI>();
            ui.LoadingSpinner = Spinner(t);
            (ui.AudioSource, ui.MessageBox) = (ui.gameObject.AddComponent<AudioSource>(), messageBox);
            (ui.VictorySoundClip, ui.AchievementSoundClip, ui.MoneySound, ui.RoverDestroyedSound) = (Clip("Victory"), Clip("Achievement"), Clip("Money"), Clip("RoverDestroyed"));
            Button("ContinueButton", t, "Continue", ui.Continue);
            return ui;
        }

        private static RoverShopUI BuildRoverShopUI(Transform canvas)
        {
            var ui = Ui("RoverShopUI", canvas, false).AddComponent<RoverShopUI>();
            var t = ui.transform;
            ui.MoneyText = Text("MoneyText", t);
            ui.StarCountText = MainMenuScene.BuildStarCount(t);
            Button("BuyStarsButton", t, "+", ui.ShowStarShop);
            ui.GetStarsButton = Button("GetStarsButton", t, "Free stars", ui.ShowVideoAdPanel, active: false);
            ui.EarnStarPanel = Ui("EarnStarPanel", t, false);
            Text("EarnStarText", ui.EarnStarPanel.transform, "Watch a video for a star?");
            Button("WatchAdButton", ui.EarnStarPanel.transform, "Watch", ui.WatchAd);
            Button("CancelAdButton", ui.EarnStarPanel.transform, "No, thanks", ui.CancelWatchingAd);
            Button("BackButton", t, "Back", ui.NavigateBack);
            return ui;
        }

        private static T BuildUpgradeItem<T>(T item) where T : UpgradeItemUI
        {
            var t = item.transform;
            item.TitleText = Text("TitleText", t);
            item.BuyButton = Button("BuyButton", t, null);
            item.PriceText = Text("PriceText", item.BuyButton.transform);
            item.SkipWaitingButton = Button("SkipWaitingButton", t, "Skip");
            item.StarPriceText = Text("StarPriceText", item.SkipWaitingButton.transform);
            item.RemainingTimeText = Text("RemainingTimeText", t);
            item.FullMark = Text("FullMark", t, "Full").gameObject;
            return item;
        }

        private static DivisionInfoUI BuildDivisionInfoUI(Transform canvas, GameUISwitcher switcher)
        {
            var ui = Ui("DivisionInfoUI", canvas, false).AddComponent<DivisionInfoUI>();
            var t = ui.transform;
            ui.DivisionNameText = Text("DivisionNameText", t);
            BuildDivisionCard(ui, t);
            var slider = (DivisionInfoPercentageSlider)(ui.PercentageSlider = MainMenuScene.Slider<DivisionInfoPercentageSlider>(t));
            (slider.Factor, slider.Curve) = (1f, new AnimationCurve(new Keyframe(0, 1), new Keyframe(3, 1)));
            ui.TopPlayersTransform = Ui("TopPlayers", t).transform;
            ui.OverviewPlayersTransform = Ui("OverviewPlayers", t).transform;
            ui.PlayerTextPrefab = EngineLoop.NewPrefab("PlayerText").AddComponent<TextMeshProUGUI>();
            ui.LoadingSpinner = Spinner(t);
            Button("BackButton", t, "Back", switcher.SwitchToBuildingUI);
            return ui;
        }

        private static void BuildDivisionCard(TelteZo.UI.Common.BaseTypes.UIWithDivisionCardBase ui, Transform t)
        {
            ui.NextShareText = Text("NextShareText", t);
            ui.RemainingTimeText = Text("RemainingTimeText", t);
            ui.AdvanceTimeText = Text("AdvanceTimeText", Ui("AdvanceRow", t).transform);
            ui.DropTimeText = Text("DropTimeText", Ui("DropRow", t).transform);
        }

        private static GameObject Spinner(Transform parent)
        {
            var spinner = Ui("LoadingSpinner", parent, false);
            spinner.AddComponent<Canvas>();
            Image("Spinner", spinner.transform).gameObject.AddComponent<TelteZo.UI.MainMenu.Spinner>();
            return spinner;
        }

        private static Toggle Toggle(string name, Transform parent, string label, Action onChange)
        {
            var image = Image(name, parent);
            var toggle = image.gameObject.AddComponent<Toggle>();
            Text("Label", image.transform, label);
            (toggle.targetGraphic, toggle.isOn) = (image, false);
            toggle.onValueChanged.AddListener(on => onChange());
            return toggle;
        }

        private static void BuildPrefabs(PrefabContainer prefabs)
        {
            prefabs.MarvinPrefab = Part("Marvin", typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer));
            var marvin = prefabs.MarvinPrefab.AddComponent<MarvinExpressionController>();
            marvin.Face = marvin.GetComponent<SpriteRenderer>();
            prefabs.PivotPrefab = Part("Pivot", typeof(Rigidbody2D), typeof(Collider2D));
            prefabs.SteelBarPrefab = Part("SteelBar", typeof(Rigidbody2D), typeof(Collider2D));
            prefabs.SpringBarPrefab = Part("SpringBar", typeof(Rigidbody2D), typeof(SpringJoint2D));
            prefabs.WheelPrefab = Part("Wheel", typeof(Rigidbody2D), typeof(Collider2D), typeof(HingeJoint2D));
            prefabs.TemporaryWheelPrefab = Part("TemporaryWheel");
            prefabs.TemporaryBarPrefab = Part("TemporaryBar");
            prefabs.SpringThreadPrefab = Part("SpringThread");
            prefabs.OpponentPrefab = EngineLoop.NewPrefab("Opponent", go => go.AddComponent<SpriteRenderer>());
        }

        /// <summary>A build part one unit in size (bars one unit long along x), with its selection ring and the trigger that reports touching parts.</summary>
        private static GameObject Part(string name, params Type[] components)
        {
            return EngineLoop.NewPrefab(name, go =>
            {
                Array.ForEach(components, type => go.AddComponent(type));
                var sprite = Node("Sprite", go.transform);
                sprite.AddComponent<SpriteRenderer>();
                if (name.EndsWith("Bar"))
                {
                    sprite.AddComponent<BuildComponentSoundHandler>();
                }
                var ring = Node("Selector", go.transform);
                ring.AddComponent<SelectorComponent>().SelectorRenderer = ring.AddComponent<SpriteRenderer>();
                var trigger = Node("Trigger", go.transform);
                trigger.AddComponent<Collider2D>().isTrigger = true;
                trigger.AddComponent<BuildComponentColliderBehavior>();
            });
        }

        /// <summary>The division's stage: the ground, the "Start" point and the goal (a trigger with a GoalDetector) GoalDistance further.</summary>
        private static void RegisterStage(int divisionId)
        {
            Resources.Register("Prefabs/Stages/Stage_" + divisionId, EngineLoop.NewPrefab("Stage", go =>
            {
                Node("Ground", go.transform).AddComponent<Collider2D>();
                Node(StageStart, go.transform).transform.localPosition = new Vector3(0, 1, 0);
                var goal = Node("Goal", go.transform);
                goal.transform.localPosition = new Vector3(GoalDistance, 0, 0);
                goal.AddComponent<Collider2D>().isTrigger = true;
                goal.AddComponent<GoalDetector>();
            }));
        }

        private const string StageStart = TelteZo.App.Game.Driving.Stages.StageLoader.StartPointName;

        private static AudioClip Clip(string name)
        {
            return Resources.Load<AudioClip>("Sounds/" + name);
        }

        /// <summary>A build-area point (x, y) on the screen while the game scene is open; else the point is taken as screen pixels.</summary>
        public static Vector3 ToScreen(Vector3 point)
        {
            var launcher = Object.FindObjectOfType<GameLauncher>();
            return launcher == null ? point : launcher.BuildingCamera.WorldToScreenPoint(launcher.BuildAreaTransform.TransformPoint(point));
        }

        /// <summary>What "show" prints for a part of the build or the driven rover, else null.</summary>
        public static string Describe(GameObject go)
        {
            var p = go.transform.localPosition;
            if (go.GetComponent<HitReporter>() != null) return $"rover at x {go.transform.position.x:0.0} (goal at {GoalDistance})";
            if (go.transform.parent == null || go.transform.parent.name != "Components") return null;
            var selected = go.GetComponentInChildren<SelectorComponent>()?.SelectorRenderer.enabled == true ? " selected" : "";
            var length = go.name.Contains("Bar") ? $" length {go.transform.localScale.x:0}" : "";
            return $"{go.name.Replace("(Clone)", "")} at ({p.x:0}, {p.y:0}){length}{selected}";
        }

        public static IDictionary<string, Action<string[]>> Commands(HostSession session)
        {
            return new Dictionary<string, Action<string[]>>
            {
                ["release"] = args => { Input.ReleaseMouseButton(0); EngineLoop.Tick(HostSession.FrameTime); },
                ["goal"] = args => EngineLoop.RaiseTrigger("Enter", Object.FindObjectOfType<GoalDetector>().GetComponent<Collider2D>(), Marvin()),
                ["hit"] = args => EngineLoop.RaiseCollision("Enter", Marvin(), GameObject.Find("Ground").GetComponent<Collider2D>(),
                    new Vector2(0, float.Parse(args[0], CultureInfo.InvariantCulture)), Marvin().transform.position),
                ["drive"] = args => Drive(float.Parse(args[0], CultureInfo.InvariantCulture), args.Length > 1 && args[1] == "back" ? -1 : 1),
                ["rivals"] = args => AddRivals(session.Server ?? throw new HostException("offline: there is no server"), int.Parse(args[0])),
                ["share"] = args => StaticGameDataContainer.Player.Division.NextShareTime = DateTime.UtcNow,
            };
        }

        /// <summary>Other players on the server, each with a recorded best drive in the player's division: 12 s, 14 s, ...</summary>
        private static void AddRivals(InMemoryGameService server, int count)
        {
            var division = StaticGameDataContainer.Player.Division;
            for (var i = 1; i <= count; i++)
            {
                var seconds = 10 + 2 * i;
                var rival = new Player { Id = server.CreatePlayerAndReturnId("Rival " + i), Name = "Rival " + i, Division = division };
                rival.BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(seconds) };
                rival.BestDrive.Transforms = Enumerable.Range(0, seconds + 1).Select(t => new TransformSnapshot { X = GoalDistance * t / seconds, Y = 1, SecondsFromStart = t }).ToList();
                server.CalculateAndSavePostBuildDataOfDrive(division, rival, new List<int> { rival.Id });
            }
        }

        /// <summary>Holds the pedal for the given seconds and moves the rover as physics would; reaching the goal's x reports the goal.</summary>
        private static void Drive(float seconds, int direction)
        {
            var rover = Marvin().transform.parent;
            Input.SetMousePosition(new Vector3(Screen.width * (direction > 0 ? 0.75f : 0.25f), Screen.height / 2f, 0));
            Input.PressMouseButton(0);
            for (var frame = 0; frame < seconds / HostSession.FrameTime && Object.FindObjectOfType<DrivingUI>() != null; frame++)
            {
                rover.position += new Vector3(direction * DrivingSpeed * HostSession.FrameTime, 0, 0);
                var goal = Object.FindObjectOfType<GoalDetector>();
                if (goal != null && Marvin().transform.position.x >= goal.transform.position.x)
                {
                    EngineLoop.RaiseTrigger("Enter", goal.GetComponent<Collider2D>(), Marvin());
                }
                EngineLoop.Tick(HostSession.FrameTime);
            }
            Input.ReleaseMouseButton(0);
        }

        private static Collider2D Marvin()
        {
            var marvin = Object.FindObjectOfType<HitReporter>();
            return marvin != null ? marvin.GetComponent<Collider2D>() : throw new HostException("no rover is driving");
        }
    }
}
