/*
 * Runs the whole app through HostSession and drives it with text commands such as click, type,
 * frames, wait, rivals, goal and share. Tests then check scene objects by name and
 * StaticGameDataContainer.Player. RestartApp and StartApp start a new session on the same data
 * folder, showing what is kept on the device. HostTestsBase holds the session, the temporary data
 * folder and the shared steps.
 */
using System;
using System.IO;
using System.Linq;
using TelteZo.App.Shared.Ads;
using TelteZo.App.Shared.Startup;
using TelteZo.CoreObjects.Players;
using TelteZo.Host;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using TelteZo.UI.Game.DivisionStatistics;
using TelteZo.UI.MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace TelteZo.Tests
{
    /// <summary>
    /// Jobs 1 to 8 from the main menu's start, as the host builds the scene, under the stand-in
    /// engine and server.
    /// </summary>
    public class MainMenuTests : HostTestsBase
    {
        [Fact]
        public void Job1_LoginCreatesThePlayerOnTheServerAndKeepsItOnTheDevice()
        {
            LogIn("Ann");

            // A positive id shows the server assigned it.
            Assert.True(Player.Id > 0);
            Assert.Equal("Ann", _host.Server.GetStartupData(Player.Id).Player.Name);

            RestartApp();
            Assert.False(_host.Find("LoginUI").activeSelf);
            // After a restart the login screen stays hidden and the saved player, the server's
            // first with id 1, is loaded from the device.
            Assert.Equal(("Ann", 1), (Player.Name, Player.Id));
        }

        [Fact]
        public void Job2_OnlineStartupShowsTheDivisionsOfTheServerAndTheShareCountdown()
        {
            LogIn();

            Assert.Equal("Euclidea", Text("PlanetNameText"));
            Assert.Equal(_host.Server.Divisions.Count, _host.Find("PlanetDots").transform.childCount);
            Assert.Equal(UIWithDivisionCardBase.OnlineString, Text("NextShareText"));
            // The countdown shows 160 to 169 whole hours followed by minutes.
            Assert.Matches(@"^16\dh \d+min$", Text("RemainingTimeText"));
            Assert.False(_host.Find("MessageBox").activeSelf);
        }

        [Fact]
        public void Job3_GoStartsTheGameSceneInTheChosenDivisionAndPlanetsCanBeBrowsed()
        {
            LogIn();

            Do("click RightArrowButton");
            Assert.True(_host.WaitUntil(() => Text("PlanetNameText") == "Pythagora"));
            // Go is hidden on a planet the player cannot race on yet.
            Assert.False(_host.Find("GoButton").activeSelf);
            Do("click LeftArrowButton");
            Assert.True(_host.WaitUntil(() => Text("PlanetNameText") == "Euclidea"));

            var goButton = _host.Find("GoButton").GetComponent<UnityEngine.UI.Button>();
            goButton.OnPointerClick(null);
            // The click disables Go at once, and the scene change happens one frame later.
            Assert.False(goButton.IsInteractable());
            Do("frames 1");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(1, StaticGameDataContainer.SelectedDivision.Id);
        }

        [Theory]
        [InlineData(7, true)]
        [InlineData(4, false)]
        public void Job4_PractiseModeIsUnlockedForItsStarPriceOrTheStarShopOpens(int stars, bool unlocked)
        {
            LogIn();
            Player.Stars = stars;
            Do("click RightArrowButton");
            Assert.True(_host.WaitUntil(() => Text("PlanetNameText") == "Pythagora"));

            Do("click UnlockPractiseButton");

            // The practise mode costs five stars: 7 leaves 2 and unlocks it, while 4 is not
            // enough, so the stars stay and the star shop opens.
            Assert.Equal(unlocked ? stars - 5 : stars, Player.Stars);
            Assert.Equal(unlocked, Player.PractiseDivisions.Any(d => d.Id == 2));
            Assert.Equal(!unlocked, _host.Find("StarShopUI").activeSelf);
            if (unlocked)
            {
                Assert.True(_host.Find("GoButton").activeSelf);
                RestartApp();
                Assert.Equal((stars - 5, true), (Player.Stars, Player.PractiseDivisions.Any(d => d.Id == 2)));
            }
        }

        [Fact]
        public void Job5_AWinnerAdvancesAtTheShareIsToldAndCanDropBack()
        {
            LogIn();
            // Starts a race with one rival, then runs 190 frames and reaches the goal; the results
            // list then shows both players.
            Do("click GoButton", "frames 2", "rivals 1", "click GoButton");
            Assert.True(_host.WaitUntil(() => _host.Find("DrivingUI").activeSelf));
            Do("frames 190", "goal");
            Assert.True(_host.WaitUntil(() => _host.Find("ResultsUI/PlayersTransform").transform.childCount == 2));

            // Continuing and then triggering the share sends the winner back to the menu with the
            // advance message and a fresh count of races.
            Do("click ContinueButton", "share", "frames 2");
            WaitForMenu();
            Assert.Equal("Congratulations, you have advanced to the division \"Pythagora\"!", Text("MessageText"));
            Assert.Equal(Player.DefaultCountOfRacesInShare, Player.RemainingRacesInCurrentShare);
            Do("click OkButton", "click LeftArrowButton");
            Assert.True(_host.WaitUntil(() => Text("PlanetNameText") == "Euclidea"));

            Do("click DropToDivisionButton", "click OkButton");

            // The drop is done once the player is back in division 1 and the spinner is gone; the
            // server must agree.
            Assert.True(_host.WaitUntil(() => Player.Division.Id == 1 && GameObject.Find("SpinnerCanvas") == null));
            Assert.Equal(1, _host.Server.GetStartupData(Player.Id).Player.Division.Id);
            Assert.False(_host.Find("MessageBox").activeSelf);
            RestartApp();
            Assert.Equal((false, 1), (_host.Find("MessageBox").activeSelf, Player.Division.Id));
        }

        [Fact]
        public void Job6_MusicAndGraphicsSettingsAreAppliedAndRemembered()
        {
            LogIn();
            Do("click SettingsButton", "click MusicOff", "click GraphicsLow");

            Assert.False(_host.Find("MenuMusic").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(0, QualitySettings.GetQualityLevel());

            RestartApp();
            Assert.False(_host.Find("MenuMusic").GetComponent<AudioSource>().isPlaying);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Do("click SettingsButton");
            Assert.False(_host.Find("MusicToggle").GetComponent<ToggleSelectionSlider>().Value);
            Assert.False(_host.Find("GraphicsToggle").GetComponent<ToggleSelectionSlider>().Value);

            // After 0.3 seconds the settings panel and title have faded in to above 0.9 alpha.
            Do("wait 0.3");
            var settings = _host.Find("MenuSettingsUI").GetComponent<MenuSettingsUI>();
            Assert.True(settings.Panel.color.a > 0.9f && settings.TitleText.color.a > 0.9f);
        }

        [Fact]
        public void Job7_TheStarShopListsTheStoresProductsShowsADeclinedPurchaseAndCreditsAPaidOne()
        {
            LogIn();
            Do("click BuyStarsButton", "frames 2");
            // Each product shows a price text and a name text, joined in pairs as "price | name".
            Assert.Equal(new[] { "$0.99 | 10 stars", "$0.99 | 30 stars", "$0.99 | 100 stars" },
                _host.Find("Products").GetComponentsInChildren<TMP_Text>().Select(t => t.text).Chunk(2).Select(p => string.Join(" | ", p)));

            Do("click 10 stars", "frames 2");
            // The first purchase is declined: an error is logged, no stars are credited and
            // involuntary ads stay on.
            Assert.Contains("An error occured during the purchase", Debug.Messages);
            Assert.Equal(0, Player.Stars);
            Assert.True(new InvoluntaryAdManager().InvoluntaryAdsAreEnabled);

            // The next purchase is paid: 30 stars are credited and involuntary ads are turned off.
            FakeStore.PayNextPurchaseInTest();
            Do("click 30 stars", "frames 2");
            Assert.Equal(30, Player.Stars);
            Assert.False(new InvoluntaryAdManager().InvoluntaryAdsAreEnabled);
            Assert.True(_host.WaitUntil(() => Text("StarShopUI/StarCountText") == "30"));

            RestartApp();
            Assert.Equal(30, Player.Stars);
        }

        [Fact]
        public void Job8_AWatchedRewardedVideoGivesAStarThatIsKept()
        {
            LogIn();
            Do("click GetStarsButton", "click CancelAdButton");
            // Cancelling the ad gives no star.
            Assert.Equal(0, Player.Stars);

            Do("click GetStarsButton", "click WatchAdButton");

            Assert.Equal(VoluntaryAdManager.RewardStarCount, Player.Stars);
            Assert.True(_host.Find("GetStarsButton").activeSelf);
            RestartApp();
            Assert.Equal(VoluntaryAdManager.RewardStarCount, Player.Stars);
        }

        [Fact]
        public void NoServer_ThePlayerIsCreatedLocallyWithANoteAndGetsItsIdOnceOnline()
        {
            LogIn("Bob", offline: true);

            // Without a server the player gets Id -1, the share line reads Offline and the
            // first-time connection note is shown.
            Assert.Equal(-1, Player.Id);
            Assert.Equal("Offline", Text("NextShareText"));
            Assert.Equal(ConnectionFailedMessages.ConnectionFailedFirstTimeMessage, Text("MessageText"));

            StartApp(offline: false);
            // Online again, the local player is created on the server and takes id 1.
            Assert.Equal(("Bob", 1), (Player.Name, Player.Id));
            Assert.Equal("Bob", _host.Server.GetStartupData(1).Player.Name);

            StartApp(offline: true);
            Assert.Equal(("Offline", 1), (Text("NextShareText"), Player.Id));
            // Offline later, the player keeps id 1 and no connection note appears.
            Assert.False(_host.Find("MessageBox").activeSelf);
        }

        /// <summary>
        /// Unlike RestartApp, this can switch the new session between online and offline.
        /// </summary>
        private void StartApp(bool offline)
        {
            _host.Dispose();
            _host = new HostSession(offline, _data, TextWriter.Null);
            WaitForMenu();
        }

        private void RestartApp()
        {
            _host.Restart();
            WaitForMenu();
        }
    }

    /// <summary>
    /// A run of the host with the player's data in a temporary folder, and the steps the main menu's
    /// and the game scene's tests share.
    /// </summary>
    public abstract class HostTestsBase : IDisposable
    {
        protected readonly string _data = Path.Combine(Path.GetTempPath(), "teltezo-host-" + Guid.NewGuid().ToString("N"));
        protected HostSession _host;

        /// <summary>
        /// The player the running app holds; null until startup has loaded one.
        /// </summary>
        protected static Player Player => StaticGameDataContainer.Player;

        public void Dispose()
        {
            // The session is null when a test failed before LogIn created one.
            _host?.Dispose();
            EngineLoop.Reset();
            Application.SetDataPaths(null, null);
            Directory.Delete(_data, true);
        }

        protected void LogIn(string name = "Ann", bool offline = false)
        {
            _host = new HostSession(offline, _data, TextWriter.Null);
            Do("type PlayerNameInputField " + name, "click SubmitButton");
            WaitForMenu();
        }

        protected void WaitForMenu()
        {
            // The menu is ready once a player exists and the spinner is gone; the wait lasts up to
            // 30 seconds.
            Assert.True(_host.WaitUntil(() => Player != null && GameObject.Find("SpinnerCanvas") == null, 30f));
        }

        protected void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                // Every command must succeed, and the command text is the failure message.
                Assert.True(_host.Execute(line), line);
            }
        }

        protected string Text(string name)
        {
            // Reads the TMP_Text on the object found by name.
            return _host.Find(name).GetComponent<TMP_Text>().text;
        }
    }
}
