/*
 * Builds the main menu hierarchy in code, object by object, with the SceneKit helpers, and wires
 * the references each component expects. Build registers the menu's prefabs first. It then creates
 * the camera, sounds and canvas and builds each screen under the canvas. The planet handler
 * follows, and last comes the launcher object with the switcher, coroutiner and launcher. Their
 * fields point at screens built earlier, so this order matters. The star count, the ads panel, the
 * message box, the star shop and the slider builders are internal so other scene builders can
 * reuse them.
 */
using TelteZo.App.Shared.Scenes;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using TelteZo.UI.Game.DivisionStatistics;
using TelteZo.UI.MainMenu;
using TelteZo.UI.StarShopping;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static TelteZo.Host.SceneKit;

namespace TelteZo.Host
{
    /// <summary>
    /// The main menu scene as its scene file holds it: the launcher with the switcher and the
    /// coroutiner beside it, the planet menu, login, star shop and settings screens (screens start
    /// hidden; the launcher picks one), the planet carousel, sounds, and the prefabs it loads.
    /// </summary>
    public static class MainMenuScene
    {
        /// <summary>
        /// Uses the switcher's constant, so the name HostSession registers and the name scene
        /// switching loads always agree.
        /// </summary>
        public const string Name = SceneSwitcher.MainMenuSceneName;

        public static void Build()
        {
            // Registered before anything else is built, so the Prefabs/ paths already resolve
            // while the rest of the scene is created.
            RegisterPrefabs();

            var camera = Node("Main Camera").AddComponent<Camera>();
            // Tagged MainCamera so lookups of the main camera by tag find it.
            camera.gameObject.tag = "MainCamera";
            Node("AudioSource").AddComponent<AudioSource>();
            var tapSound = Node("TapSound");
            tapSound.AddComponent<AudioSource>();
            tapSound.AddComponent<PreserveBetweenScenesAudioSource>();
            var menuMusic = Node("MenuMusic").AddComponent<AudioSource>();
            // Looped menu music starts at build time. The same source is handed to the main menu
            // and the settings screens.
            menuMusic.clip = Resources.Load<AudioClip>("Sounds/MenuMusic");
            menuMusic.loop = true;
            menuMusic.Play();

            var glow = Node("Glow").AddComponent<SpriteRenderer>();
            var planets = Node("Planets").transform;
            var canvas = Ui("Canvas", null);
            // The canvas renders with this camera.
            canvas.AddComponent<Canvas>().worldCamera = camera;

            var mainMenuUI = BuildMainMenuUI(canvas.transform, glow, menuMusic);
            var loginUI = BuildLoginUI(canvas.transform);
            var starShopUI = BuildStarShopUI(canvas.transform);
            // Settings gets mainMenuUI because its open listener goes on the main menu's
            // SettingsButton, so the main menu must be built first.
            BuildSettingsUI(canvas.transform, menuMusic, mainMenuUI);

            // PlanetHandler and MainMenuUI refer to each other, so the handler is wired after the
            // menu exists and then assigned back to it.
            var planetHandler = Node("PlanetHandler").AddComponent<PlanetHandler>();
            planetHandler.MainMenuUI = mainMenuUI;
            planetHandler.PlanetTransform = planets;
            planetHandler.AudioSource = planetHandler.gameObject.AddComponent<AudioSource>();
            planetHandler.SwipePlanetSound = Resources.Load<AudioClip>("Sounds/SwipePlanet");
            planetHandler.Glow = glow;
            mainMenuUI.PlanetHandler = planetHandler;

            // Built last, when all three screens referenced by the switcher and launcher exist.
            // Settings is not given to either; it opens and closes through its own buttons.
            var launcherObject = Node("MainMenuLauncher");
            var switcher = launcherObject.AddComponent<MainMenuUISwitcher>();
            switcher.MenuUI = mainMenuUI.gameObject;
            switcher.LoginUI = loginUI.gameObject;
            switcher.StarShopUI = starShopUI.gameObject;
            launcherObject.AddComponent<Coroutiner>();
            var launcher = launcherObject.AddComponent<MainMenuLauncher>();
            launcher.MainMenuUI = mainMenuUI;
            launcher.LoginUI = loginUI;
            launcher.StarShopUI = starShopUI;
        }

        private static MainMenuUI BuildMainMenuUI(Transform canvas, SpriteRenderer glow, AudioSource menuMusic)
        {
            // The menu screen starts inactive, and its AudioSource sits on the screen's own
            // object.
            var ui = Ui("MainMenuUI", canvas, false).AddComponent<MainMenuUI>();
            var t = ui.transform;
            ui.Glow = glow;
            ui.MenuMusic = menuMusic;
            ui.MenuAudioSource = ui.gameObject.AddComponent<AudioSource>();
            BuildStarsAndAds(ui);
            // Starts invisible (alpha 0) and inactive.
            ui.BuyStarsButton = Button("BuyStarsButton", t, "+", alpha: 0f, active: false);

            var panel = Ui("DivisionPanel", t);
            // DivisionPanel and later GoButton start at scale zero. HostSession's Show skips them,
            // and Click refuses anything under a zero scale until something grows them.
            panel.transform.localScale = Vector3.zero;
            ui.DivisionPanelTransform = panel.transform;
            ui.PlanetNameText = Text("PlanetNameText", panel.transform);
            ui.NextShareText = Text("NextShareText", panel.transform);
            ui.RemainingTimeText = Text("RemainingTimeText", panel.transform);
            // Disabled at first, so Show does not list it, because Show lists only enabled texts.
            ui.RemainingTimeText.enabled = false;
            ui.PercentageSlider = Slider<PercentageSlider>(panel.transform);
            ui.MapLineImage = Image("MapLineImage", t);

            ui.PlanetControls = Ui("PlanetControls", t, false);
            // The arrows step the planet by -1 and +1 through NextPlanet.
            ui.LeftArrowButton = Button("LeftArrowButton", ui.PlanetControls.transform, "<", () => ui.NextPlanet(-1));
            ui.RightArrowButton = Button("RightArrowButton", ui.PlanetControls.transform, ">", () => ui.NextPlanet(1));
            ui.PlanetDotsTransform = Ui("PlanetDots", ui.PlanetControls.transform).transform;

            ui.GoButton = Button("GoButton", t, "GO");
            ui.GoButton.transform.localScale = Vector3.zero;
            ui.UnlockPractiseButton = Button("UnlockPractiseButton", t, "Unlock practise", active: false);
            ui.UnlockPractisePriceText = Text("UnlockPractisePriceText", ui.UnlockPractiseButton.transform);
            ui.DropToDivisionButton = Button("DropToDivisionButton", t, "Drop to this division", active: false);
            // Stored as its GameObject rather than its text component.
            ui.NextDivisionGuideText = Text("NextDivisionGuideText", t, "Finish in the top 5% of your division to advance here", false).gameObject;
            ui.SettingsButton = Button("SettingsButton", t, "Settings");
            ui.InfoButton = Button("InfoButton", t, "Info");

            ui.MessageBox = BuildMessageBox(canvas);
            return ui;
        }

        internal static T Slider<T>(Transform parent) where T : PercentageSlider
        {
            // The result bar is 400 by 20. The slider is a text object inside it with an Arrow
            // image and a "You" label, and it keeps the bar's transform. T lets a caller add a
            // PercentageSlider subtype instead.
            var resultBar = Ui("ResultBar", parent);
            ((RectTransform)resultBar.transform).sizeDelta = new Vector2(400, 20);
            var slider = Text("PercentageSlider", resultBar.transform).gameObject.AddComponent<T>();
            slider.ResultBarTransform = resultBar.transform;
            Image("Arrow", slider.transform);
            Text("YouText", slider.transform, "You");
            return slider;
        }

        /// <summary>The star count, the rewarded video's button and its panel.</summary>
        internal static void BuildStarsAndAds(UIWithVoluntaryAdsBase ui)
        {
            ui.StarCountText = BuildStarCount(ui.transform);
            // The buttons call the screen's own ad methods: GetStarsButton opens the panel, while
            // Watch and No, thanks go to WatchAd and CancelWatchingAd. The button and the panel
            // start inactive.
            ui.GetStarsButton = Button("GetStarsButton", ui.transform, "Free stars", ui.ShowVideoAdPanel, active: false);
            ui.EarnStarPanel = Ui("EarnStarPanel", ui.transform, false);
            Text("EarnStarText", ui.EarnStarPanel.transform, "Watch a video for a star?");
            Button("WatchAdButton", ui.EarnStarPanel.transform, "Watch", ui.WatchAd);
            Button("CancelAdButton", ui.EarnStarPanel.transform, "No, thanks", ui.CancelWatchingAd);
        }

        internal static TextMeshProUGUI BuildStarCount(Transform parent)
        {
            var stars = Text("StarCountText", parent);
            Ui("AppearingStars", stars.transform);
            Image("StarIcon", stars.transform, 0f);
            var animator = stars.gameObject.AddComponent<StarAnimator>();
            animator.Size = 2f;
            // The zoom curve is linear from (0,0) to (1,1), with an animation size of 2.
            animator.ZoomAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            animator.RewardSound = Resources.Load<AudioClip>("Sounds/Reward");
            return stars;
        }

        internal static MessageBox BuildMessageBox(Transform canvas)
        {
            // Lives directly under the canvas, beside the screens rather than inside MainMenuUI,
            // and starts inactive.
            var box = Ui("MessageBox", canvas, false).AddComponent<MessageBox>();
            box.Text = Text("MessageText", box.transform);
            box.AdvanceBadgeImage = Image("AdvanceBadgeImage", box.transform);
            Image("Star", box.AdvanceBadgeImage.transform);
            box.OkButton = Button("OkButton", box.transform, "OK");
            box.CancelButton = Button("CancelButton", box.transform, "Cancel");
            return box;
        }

        private static LoginUI BuildLoginUI(Transform canvas)
        {
            var ui = Ui("LoginUI", canvas, false).AddComponent<LoginUI>();
            Text("LoginTitle", ui.transform, "Enter your name");
            // HostSession's type command sets this field's text property directly.
            ui.PlayerNameInputField = Ui("PlayerNameInputField", ui.transform).AddComponent<TMP_InputField>();
            ui.SubmitButton = Button("SubmitButton", ui.transform, "Start");
            return ui;
        }

        internal static StarShopUI BuildStarShopUI(Transform canvas)
        {
            var ui = Ui("StarShopUI", canvas, false).AddComponent<StarShopUI>();
            ui.StarCountText = BuildStarCount(ui.transform);
            // Stored as its GameObject.
            ui.OfflineText = Text("OfflineText", ui.transform, "The shop is not available offline").gameObject;
            ui.ProductButtonParentTransform = Ui("Products", ui.transform).transform;
            // Each product button copies this prefab: an Image, a Button, and Price and Title
            // texts. The buttons' parent is set to Products.
            ui.ProductButtonPrefab = UnityEngine.EngineLoop.NewPrefab("ProductButton", go =>
            {
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                Text("Price", go.transform);
                Text("Title", go.transform);
            });
            Button("BackButton", ui.transform, "Back", ui.NavigateBack);
            return ui;
        }

        private static void BuildSettingsUI(Transform canvas, AudioSource menuMusic, MainMenuUI mainMenuUI)
        {
            // Fades over 0.3 s, and the Panel image is on the settings object itself.
            var ui = Ui("MenuSettingsUI", canvas, false).AddComponent<MenuSettingsUI>();
            ui.FadeDuration = 0.3f;
            ui.Panel = ui.gameObject.AddComponent<Image>();
            ui.MenuMusic = menuMusic;
            ui.TitleText = Text("TitleText", ui.transform, "Settings");
            ui.SettingsBoxParent = Ui("SettingsBox", ui.transform);
            var box = ui.SettingsBoxParent.transform;
            Text("MusicLabel", box, "Music");
            ui.MusicToggle = BuildToggle("MusicToggle", box, "Off", "On", ui.ToggleMusic);
            Text("GraphicsLabel", box, "Graphics");
            ui.GraphicsToggle = BuildToggle("GraphicsToggle", box, "Low", "High", ui.ToggleGraphics);
            // Close only deactivates the screen; the main menu's Settings button activates it
            // again.
            var close = Button("CloseSettingsButton", ui.transform, "Close", () => ui.gameObject.SetActive(false));
            ui.CloseButtonImage = close.GetComponent<Image>();
            mainMenuUI.SettingsButton.onClick.AddListener(() => ui.gameObject.SetActive(true));
        }

        private static ToggleSelectionSlider BuildToggle(string name, Transform parent, string off, string on, System.Action<bool> select)
        {
            // Each choice is a separate button under the slider, named from the toggle name, e.g.
            // MusicToggle gives MusicOff and MusicOn. The off button comes first, which
            // HostSession's Describe relies on when reading Value.
            var slider = Ui(name, parent).AddComponent<ToggleSelectionSlider>();
            slider.SlideDistance = 100f;
            slider.Handle = Image("Handle", slider.transform).transform;
            Button(name.Replace("Toggle", off), slider.transform, off, () => select(false));
            Button(name.Replace("Toggle", on), slider.transform, on, () => select(true));
            return slider;
        }

        /// <summary>A loading spinner: its own canvas with the spinning image.</summary>
        internal static GameObject Spinner(GameObject go)
        {
            // Turns the given object into its own canvas with a child Spinner image, and returns
            // the same object.
            go.AddComponent<Canvas>();
            Image("Spinner", go.transform).gameObject.AddComponent<Spinner>();
            return go;
        }

        private static void RegisterPrefabs()
        {
            // Each dot prefab has a Button and a disabled Image.
            foreach (var dot in new[] { "ActiveDot", "PassiveDot" })
            {
                Resources.Register("Prefabs/" + dot, UnityEngine.EngineLoop.NewPrefab(dot, go =>
                {
                    go.AddComponent<Image>().enabled = false;
                    go.AddComponent<Button>();
                }));
            }
            // The SpinnerCanvas prefab is built through Spinner, so it matches the spinner created
            // elsewhere.
            Resources.Register("Prefabs/SpinnerCanvas", UnityEngine.EngineLoop.NewPrefab("SpinnerCanvas", go => Spinner(go)));
        }
    }
}
