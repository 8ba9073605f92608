/*
 * Builds the game scene in code and drives it from text commands. Build registers the division's
 * stage, then creates the launcher object with its switcher, cameras, build area and hidden
 * screens. After all screens exist, a reflection pass attaches each one to the switcher and the
 * launcher by matching its object name to their public fields. Commands returns handlers that find
 * the driving rover through its HitReporter and feed it trigger, collision, input and server
 * events. Drive also advances frames with EngineLoop.Tick while the driving screen exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TelteZo.App.Game.Driving.Damage;
using TelteZo.App.Game.Driving.Stages;
using TelteZo.App.Shared.Scenes;
using TelteZo.App.Shared.Startup;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Stubs.GameServer;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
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
    /// inspector references, the screens (hidden until the switcher shows one), the build area,
    /// prefabs and the division's stage; and the commands only this scene answers.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Reuses the switcher's scene name, so both always refer to the same scene.
        /// </summary>
        public const string Name = SceneSwitcher.GameSceneName;
        /// <summary>How far the stage's goal is from its start, and how fast "drive" moves the rover (world units).</summary>
        public const float GoalDistance = 50f, DrivingSpeed = 5f;

        public static void Build()
        {
            // The stage is registered before anything else is built, keyed by the selected
            // division's id.
            RegisterStage(StaticGameDataContainer.SelectedDivision.Id);
            Node("AudioSource").AddComponent<AudioSource>();
            Fill(Node("GameMusic").AddComponent<GameMusicManager>()).Music.clip = Resources.Load<AudioClip>("Sounds/GameMusic");
            var go = Node("GameLauncher");
            var launcher = go.AddComponent<GameLauncher>();
            var switcher = go.AddComponent<GameUISwitcher>();
            launcher.MotorSoundHandler = Node("MotorSound").AddComponent<MotorSoundHandler>();
            launcher.MotorSoundHandler.gameObject.AddComponent<AudioSource>();

            // The building camera is tagged MainCamera and uses a perspective view with a field of
            // view of 10 from z -26; the canvas below uses it as its world camera.
            var camera = launcher.BuildingCamera = Node("BuildingCamera").AddComponent<Camera>();
            (camera.tag, camera.orthographic, camera.fieldOfView, camera.transform.position) = ("MainCamera", false, 10, new Vector3(0, 0, -26));
            camera.gameObject.AddComponent<ZoomHandler>().enabled = false;
            // The driving camera starts disabled, so at first only the building camera renders.
            launcher.DrivingCamera = Node("DrivingCamera").AddComponent<Camera>();
            (launcher.DrivingCamera.enabled, launcher.DrivingCamera.transform.position) = (false, new Vector3(0, 0, -10));
            launcher.RoverCaptureCamera = Node("RoverCaptureCamera").AddComponent<CameraImageCapturer>().gameObject.AddComponent<Camera>();
            // The area is 900 × 450 canvas units scaled by 0.01, which is 9 × 4.5 world units; its
            // Image is added but disabled.
            var area = launcher.BuildAreaTransform = (RectTransform)Ui("BuildArea", null).transform;
            (area.sizeDelta, area.localScale) = (new Vector2(900, 450), Vector3.one * 0.01f);
            area.gameObject.AddComponent<Image>().enabled = false;
            // Placed parts go under the Components node, which is how Describe recognises parts of
            // the build.
            var parents = go.AddComponent<ParentObjectContainer>();
            (parents.MasterParentObject, parents.ComponentParentObject) = (area.gameObject, Node("Components", area));

            var canvas = Ui("Canvas", null).transform;
            canvas.gameObject.AddComponent<Canvas>().worldCamera = camera;
            // One message box is shared by the building, results and gallery screens.
            var box = MainMenuScene.BuildMessageBox(canvas);
            var info = Panel<DivisionInfoUI>(canvas, (ui, t) =>
            {
                var slider = MainMenuScene.Slider<DivisionInfoPercentageSlider>(t);
                (slider.Factor, slider.Curve) = (1, new AnimationCurve(new Keyframe(0, 1), new Keyframe(3, 1)));
                DivisionCard(ui, t, slider);
                (ui.PlayerTextPrefab, ui.LoadingSpinner) = (EngineLoop.NewPrefab("PlayerText").AddComponent<TextMeshProUGUI>(), Spinner(t));
                // This back button calls the switcher directly rather than raising an event on the
                // screen.
                Button("BackButton", t, "Back", switcher.SwitchToBuildingUI);
            });
            var menu = Panel<BuildingMenuUI>(canvas, (ui, t) =>
            {
                Button("MainMenuButton", t, "Main menu", ui.ShowMainMenu);
                Button("ShopButton", t, "Rover shop", ui.ShowShop);
                ui.DivisionInfoButton = Button("DivisionInfoButton", t, "Division info", ui.ShowDivisionInfo);
                Button("GalleryButton", t, "Gallery", ui.ShowRoverGallery);
            });
            // The building screen is built after info, box and menu exist, because it keeps
            // references to all three and adds buttons to the menu.
            var building = BuildBuildingUI(canvas, area, info, box, menu);
            Panel<DrivingUI>(canvas, (ui, t) => Button("BackButton", t, "Back to building", ui.BackToBuilding));
            Panel<ResultsUI>(canvas, (ui, t) =>
            {
                DivisionCard(ui, t, MainMenuScene.Slider<PercentageSlider>(t));
                (ui.ResultsController = ui.gameObject.AddComponent<Animator>()).TriggerStates["showResults"] = "Show Results";
                // The row prefab carries a Badge image and a Rank text beside its main text.
                ui.PlayerTextPrefab = EngineLoop.NewPrefab("PlayerText", p => Image("Badge", p.transform)).AddComponent<TextMeshProUGUI>();
                Text("Rank", ui.PlayerTextPrefab.transform);
                (ui.LoadingSpinner, ui.MessageBox) = (Spinner(t), box);
                Button("ContinueButton", t, "Continue", ui.Continue);
            });
            var shop = Panel<RoverShopUI>(canvas, (ui, t) =>
            {
                MainMenuScene.BuildStarsAndAds(ui);
                Button("BuyStarsButton", t, "+", ui.ShowStarShop);
                Button("BackButton", t, "Back", ui.NavigateBack);
            });
            // The gallery uses the build's Components node as MarvinComponentsParent, the same
            // node that holds placed parts.
            Panel<RoverGalleryUI>(canvas, (ui, t) =>
            {
                (ui.MarvinComponentsParent, ui.MessageBox) = (parents.ComponentParentObject, box);
                ui.GridParentRect = (RectTransform)Ui("Grid", t).transform;
                ui.GridParentRect.sizeDelta = new Vector2(700, 400);
                ui.GridParentRect.gameObject.AddComponent<GridLayoutGroup>();
                Button("BackButton", t, "Back", switcher.SwitchToBuildingUI);
                // The instantiater lives on the gallery screen but is also handed to the launcher.
                var items = launcher.GalleryObjectsInstantiater = ui.gameObject.AddComponent<GalleryObjectsInstantiater>();
                (items.GalleryItemParentTransform, items.MessageBoxForGalleryObjects, items.AudioSourceForGalleryObjects) = (ui.GridParentRect, box, With<AudioSource>(ui.gameObject));
                items.GalleryItemObjectPrefab = EngineLoop.NewPrefab("GalleryItem", p =>
                {
                    var item = p.AddComponent<RoverGalleryItemUI>();
                    (item.RoverImage = Image("RoverImage", p.transform)).enabled = false;
                    item.AddButton = Button("AddButton", p.transform, "Save rover");
                    item.SelectRoverButton = Button("SelectRoverButton", p.transform, "Select");
                    item.RemoveButton = Button("RemoveButton", p.transform, "Delete", active: false);
                });
            });
            // The star shop is added before the pass below, so it is attached like the other
            // screens.
            MainMenuScene.BuildStarShopUI(canvas);
            // Each screen's name comes from typeof(T).Name in Panel, and a public field with the
            // same name receives it. A screen whose name matches no field on a type is skipped by
            // the ?. calls, and a renamed screen class needs a field with the new name.
            foreach (Transform screen in canvas)
            {
                typeof(GameUISwitcher).GetField(screen.name)?.SetValue(switcher, screen.gameObject);
                var field = typeof(GameLauncher).GetField(screen.name);
                // The launcher field gets the component of the field's own type from that object;
                // if the object has no such component, GetComponent returns null.
                field?.SetValue(launcher, screen.GetComponent(field.FieldType));
            }

            go.AddComponent<DrivingConfiguration>();
            var mass = go.AddComponent<MassConfiguration>();
            (mass.MarvinMass, mass.PivotMass, mass.WheelMass, mass.SteelMassPerUnit) = (50, 2, 5, 0.05);
            var shopConfiguration = go.AddComponent<RoverShopUIConfiguration>();
            shopConfiguration.UpgradeColumnParentTransform = Ui("UpgradeColumns", shop.transform).transform;
            shopConfiguration.UpgradeColumnPrefab = EngineLoop.NewPrefab("UpgradeColumn", p => Fill(p.AddComponent<UpgradeColumnUI>()));
            shopConfiguration.UpgradeItemPrefab = EngineLoop.NewPrefab("UpgradeItem", p => UpgradeItem(p.AddComponent<UpgradeItemUI>()));
            // LevelText is not set here and is left to Fill, like the other unset parts.
            shopConfiguration.LeveledUpgradeItemPrefab = EngineLoop.NewPrefab("LeveledUpgradeItem", p => UpgradeItem(p.AddComponent<LeveledUpgradeItemUI>()));
            go.AddComponent<Coroutiner>();
            BuildPrefabs(go.AddComponent<PrefabContainer>());
            var tutorial = go.AddComponent<TutorialObjectContainer>();
            // The tutorial looks up the Add wheel button by its object name under Buttons, so
            // renaming that button makes this lookup return null.
            tutorial.AddWheelButtonTransform = building.Buttons.transform.Find("AddWheelButton");
            tutorial.FingerObjectPrefab = EngineLoop.NewPrefab("Finger", p => p.AddComponent<TextMeshProUGUI>().text = "(tutorial finger)");
            Fill(go.AddComponent<GameAudioPlayer>());
            // The fader is created after the reflection pass, so no switcher or launcher field
            // receives it.
            go.AddComponent<GameSceneFader>().ImageToFade = Image("Fader", canvas, 0f);
        }

        /// <summary>A screen, hidden; what the builder leaves unset is filled with blank parts.</summary>
        private static T Panel<T>(Transform canvas, Action<T, Transform> build) where T : Component
        {
            // The screen object is named after its type and created inactive, and the reflection
            // pass in Build matches on that name.
            var ui = Ui(typeof(T).Name, canvas, false).AddComponent<T>();
            build(ui, ui.transform);
            return Fill(ui);
        }

        private static BuildingUI BuildBuildingUI(Transform canvas, RectTransform area, DivisionInfoUI info, MessageBox box, BuildingMenuUI menu)
        {
            return Panel<BuildingUI>(canvas, (ui, t) =>
            {
                (ui.BuildArea, ui.DivisionInfoUI, ui.MessageBox) = (area, info, box);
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
                // The reset button sits on the menu screen and calls the menu's ResetBuild, but it
                // is stored on the building screen.
                ui.ResetBuildButton = Button("ResetBuildButton", menu.transform, "Reset build", menu.ResetBuild);
                // Adds a second listener to the menu's ShopButton, so one click both runs the
                // menu's ShowShop and calls RoverShopVisited. The lookup relies on the name
                // "ShopButton" given when the menu was built.
                menu.transform.Find("ShopButton").GetComponent<Button>().onClick.AddListener(ui.RoverShopVisited);
                ui.ZoomModePanel = Ui("ZoomModePanel", t, false).transform;
                Text("ZoomModeText", ui.ZoomModePanel, "Zoom mode: scroll to zoom, drag to look around");
                // The notes panel starts hidden and holds both arrows and both notes.
                var notes = (ui.UpgradePartsPanel = Image("UpgradePartsPanel", t, 0.5f, false).gameObject).transform;
                Image("BuildNoteArrow", notes);
                Image("MenuNoteArrow", notes);
                // Both notes start at zero scale. Clicking the build note calls HideUpgradeNote
                // and then ShowMenuUpgradeNote.
                Button("BuildUpgradeNote", notes, "Earned money? Upgrade your rover in the menu", () => { ui.HideUpgradeNote(); ui.ShowMenuUpgradeNote(); }).transform.localScale = Vector3.zero;
                Button("MenuUpgradeNote", notes, "Tap \"Rover shop\" to upgrade", ui.HideUpgradeNote).transform.localScale = Vector3.zero;
            });
        }

        /// <summary>The limit times of the share's card sit in rows that are hidden offline.</summary>
        private static void DivisionCard(UIWithDivisionCardBase ui, Transform t, PercentageSlider slider)
        {
            ui.AdvanceTimeText = Text("AdvanceTimeText", Ui("AdvanceRow", t).transform);
            ui.DropTimeText = Text("DropTimeText", Ui("DropRow", t).transform);
            ui.PercentageSlider = slider;
        }

        private static GameObject Spinner(Transform parent) => MainMenuScene.Spinner(Ui("LoadingSpinner", parent, false));

        private static void UpgradeItem(UpgradeItemUI item)
        {
            item.TitleText = Text("TitleText", item.transform);
            // The price texts are children of their buttons: PriceText under BuyButton and
            // StarPriceText under SkipWaitingButton.
            item.PriceText = Text("PriceText", (item.BuyButton = Button("BuyButton", item.transform, null)).transform);
            item.StarPriceText = Text("StarPriceText", (item.SkipWaitingButton = Button("SkipWaitingButton", item.transform, "Skip")).transform);
            // Fill runs last, so RemainingTimeText, FullMark and any other unset parts get blank
            // parts.
            Fill(item);
        }

        private static Toggle Toggle(string name, Transform parent, string label, Action onChange)
        {
            var image = Image(name, parent);
            var toggle = image.gameObject.AddComponent<Toggle>();
            Text("Label", image.transform, label);
            (toggle.targetGraphic, toggle.isOn) = (image, false);
            // The toggle starts off, with the image as its graphic. The new value is discarded:
            // onChange runs on every change, on or off, so the callee must track the state itself.
            toggle.onValueChanged.AddListener(on => onChange());
            return toggle;
        }

        private static void BuildPrefabs(PrefabContainer prefabs)
        {
            // Physical parts get a Rigidbody2D and a Collider2D. Marvin adds the expression
            // controller, the spring bar adds a SpringJoint2D, and the wheel adds a HingeJoint2D.
            var body = new[] { typeof(Rigidbody2D), typeof(Collider2D) };
            prefabs.MarvinPrefab = Part("Marvin", body.Append(typeof(MarvinExpressionController)).ToArray());
            var marvin = prefabs.MarvinPrefab.GetComponent<MarvinExpressionController>();
            // Marvin's Face is the prefab root's own SpriteRenderer, separate from the renderer on
            // the ring's child.
            marvin.Face = marvin.gameObject.AddComponent<SpriteRenderer>();
            prefabs.PivotPrefab = Part("Pivot", body);
            prefabs.SteelBarPrefab = Part("SteelBar", body);
            prefabs.SpringBarPrefab = Part("SpringBar", body.Append(typeof(SpringJoint2D)).ToArray());
            prefabs.WheelPrefab = Part("Wheel", body.Append(typeof(HingeJoint2D)).ToArray());
            // Temporary parts and the spring thread get no physics components, only the ring.
            prefabs.TemporaryWheelPrefab = Part("TemporaryWheel");
            prefabs.TemporaryBarPrefab = Part("TemporaryBar");
            prefabs.SpringThreadPrefab = Part("SpringThread");
            prefabs.OpponentPrefab = EngineLoop.NewPrefab("Opponent", p => p.AddComponent<SpriteRenderer>());
        }

        /// <summary>A build part one unit in size (bars one unit long along x) with its selection ring.</summary>
        private static GameObject Part(string name, params Type[] components)
        {
            return EngineLoop.NewPrefab(name, p =>
            {
                Array.ForEach(components, type => p.AddComponent(type));
                var ring = Node("Selector", p.transform);
                // The ring's renderer sits on the Selector child, and SelectorComponent hides it
                // in Awake until selection turns it on.
                ring.AddComponent<SelectorComponent>().SelectorRenderer = ring.AddComponent<SpriteRenderer>();
            });
        }

        /// <summary>The division's stage: the ground, the start point and the goal (a trigger with a GoalDetector) GoalDistance further.</summary>
        private static void RegisterStage(int divisionId)
        {
            // For example, division 2 registers its stage under Prefabs/Stages/Stage_2.
            Resources.Register("Prefabs/Stages/Stage_" + divisionId, EngineLoop.NewPrefab("Stage", p =>
            {
                Node("Ground", p.transform).AddComponent<Collider2D>();
                // The start point is one unit above the stage origin, and the goal is at x
                // GoalDistance, y 0.
                Node(StageLoader.StartPointName, p.transform).transform.localPosition = new Vector3(0, 1, 0);
                var goal = Node("Goal", p.transform);
                goal.transform.localPosition = new Vector3(GoalDistance, 0, 0);
                // As a trigger, the goal reports entry without blocking the rover.
                goal.AddComponent<Collider2D>().isTrigger = true;
                goal.AddComponent<GoalDetector>();
            }));
        }

        /// <summary>A build-area point (x, y) on the screen while the game scene is open; else the point is taken as screen pixels.</summary>
        public static Vector3 ToScreen(Vector3 point)
        {
            var launcher = Object.FindObjectOfType<GameLauncher>();
            // The point goes through the area's transform into world space, then through the
            // building camera into pixels. With the 0.01 scale, (100, 0) becomes one world unit
            // right of the area's origin.
            return launcher == null ? point : launcher.BuildingCamera.WorldToScreenPoint(launcher.BuildAreaTransform.TransformPoint(point));
        }

        /// <summary>What "show" prints for a part of the build or the driven rover, else null.</summary>
        public static string Describe(GameObject go)
        {
            // The rover is recognised first, by its HitReporter. Anything else counts as a part
            // only when its parent is named Components. For example, a steel bar clone at (2, 3)
            // with x scale 4 prints "SteelBar at (2, 3) length 4", plus " selected" while its ring
            // shows. Parts made by Part all carry a ring.
            var (p, ring) = (go.transform.localPosition, go.GetComponentInChildren<SelectorComponent>());
            return go.GetComponent<HitReporter>() != null ? $"rover at x {go.transform.position.x:0.0} (goal at {GoalDistance})"
                : go.transform.parent?.name != "Components" ? null
                : $"{go.name.Replace("(Clone)", "")} at ({p.x:0}, {p.y:0}){(go.name.Contains("Bar") ? $" length {go.transform.localScale.x:0}" : "")}{(ring.SelectorRenderer.enabled ? " selected" : "")}";
        }

        /// <summary>What the engine's physics would report, the rover moved while driving, the server's other players, the clock reaching the share.</summary>
        public static IDictionary<string, Action<string[]>> Commands(HostSession session)
        {
            // Arguments arrive as strings, and numbers are parsed with the invariant culture, so
            // "1.5" reads the same everywhere. "hit" takes the y of the collision vector from
            // args[0] and hits the ground at Marvin's position. "drive" takes seconds and an
            // optional "back". "rivals" throws a HostException offline. "share" also works without
            // a server.
            return new Dictionary<string, Action<string[]>>
            {
                ["goal"] = args => EngineLoop.RaiseTrigger("Enter", Object.FindObjectOfType<GoalDetector>().GetComponent<Collider2D>(), Marvin()),
                ["hit"] = args => EngineLoop.RaiseCollision("Enter", Marvin(), GameObject.Find("Ground").GetComponent<Collider2D>(),
                    new Vector2(0, float.Parse(args[0], CultureInfo.InvariantCulture)), Marvin().transform.position),
                ["drive"] = args => Drive(float.Parse(args[0], CultureInfo.InvariantCulture), args.Length > 1 && args[1] == "back" ? -1 : 1),
                ["rivals"] = args => AddRivals(session.Server ?? throw new HostException("offline: there is no server"), int.Parse(args[0])),
                ["share"] = args => Share(session.Server),
            };
        }

        /// <summary>Holds the pedal for the given seconds and moves the rover as physics would; reaching the goal's x reports the goal.</summary>
        private static void Drive(float seconds, int direction)
        {
            // Moves the rover root, Marvin's parent, so the whole build travels together.
            var rover = Marvin().transform.parent;
            // The mouse is held at 75% of the screen width to go forward and at 25% to go back; on
            // an 800-pixel-wide screen that is x 600 and x 200.
            Input.SetMousePosition(new Vector3(UnityEngine.Screen.width * (direction > 0 ? 0.75f : 0.25f), 300, 0));
            Input.PressMouseButton(0);
            // Runs up to seconds / FrameTime frames, for example 50 frames for 1 s at a 0.02 s
            // frame time, and stops early once no DrivingUI exists.
            for (var frame = 0; frame < seconds / HostSession.FrameTime && Object.FindObjectOfType<DrivingUI>() != null; frame++)
            {
                // DrivingSpeed 5 covers 5 world units a second, so reaching a goal 50 units away
                // takes 10 s forward.
                rover.position += new Vector3(direction * DrivingSpeed * HostSession.FrameTime, 0, 0);
                var goal = Object.FindObjectOfType<GoalDetector>();
                // The goal trigger is raised on every frame in which Marvin's x is at or past the
                // goal, for as long as the loop keeps running.
                if (goal != null && Marvin().transform.position.x >= goal.transform.position.x)
                {
                    EngineLoop.RaiseTrigger("Enter", goal.GetComponent<Collider2D>(), Marvin());
                }
                // The scene is ticked once per moved frame, after the move and any goal trigger.
                EngineLoop.Tick(HostSession.FrameTime);
            }
            Input.ReleaseMouseButton(0);
        }

        /// <summary>Other players on the server, each with a recorded best drive in the player's division: 12 s, 14 s, ...</summary>
        private static void AddRivals(InMemoryGameService server, int count)
        {
            var division = StaticGameDataContainer.Player.Division;
            for (var i = 1; i <= count; i++)
            {
                // Rival i needs 10 + 2i seconds, so with count 3 the third rival needs 16 s.
                var seconds = 10 + 2 * i;
                var rival = new Player { Id = server.CreatePlayerAndReturnId("Rival " + i), Name = "Rival " + i, Division = division };
                rival.BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(seconds) };
                // There is one snapshot per whole second from 0 up to the rival's time, moving
                // evenly toward the goal with y fixed at 1. For example, rival 1 (12 s) is at x 25
                // at 6 s.
                rival.BestDrive.Transforms = Enumerable.Range(0, seconds + 1).Select(s => new TransformSnapshot { X = GoalDistance * s / seconds, Y = 1, SecondsFromStart = s }).ToList();
                // The drive is saved in the player's division, with a list holding only the
                // rival's own id.
                server.CalculateAndSavePostBuildDataOfDrive(division, rival, new List<int> { rival.Id });
            }
        }

        /// <summary>Online the server shares first; then the game's clock reaches the share.</summary>
        private static void Share(InMemoryGameService server)
        {
            if (server != null)
            {
                // Locks on the server object, so this share does not run while other code holds
                // that lock.
                lock (server) server.Share();
            }
            // NextShareTime is set to the current UTC time, online or offline.
            StaticGameDataContainer.Player.Division.NextShareTime = DateTime.UtcNow;
        }

        private static Collider2D Marvin()
        {
            var marvin = Object.FindObjectOfType<HitReporter>();
            // Throws when no HitReporter exists, so every driving command fails with "no rover is
            // driving" outside a drive.
            return marvin != null ? marvin.GetComponent<Collider2D>() : throw new HostException("no rover is driving");
        }
    }
}
