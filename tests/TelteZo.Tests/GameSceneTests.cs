/*
 * Plays the game scene through the host as a player would. Each test logs in, opens the game from
 * the main menu and feeds scripted steps to Do: clicks, presses and drags in build-area units,
 * frames, drives, hits and the back key. It then checks texts, scene objects, the player and the
 * server's stored data. Parts turns the Components children into readable strings, so build checks
 * compare descriptions. _host.WaitUntil covers work that finishes later, such as server saves.
 */
using System;
using System.IO;
using System.Linq;
using TelteZo.App.Game.Misc;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Gallery;
using TelteZo.Host;
using TelteZo.UI.Common;
using TelteZo.UI.Game.Driving;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TelteZo.Tests
{
    /// <summary>
    /// Jobs 9 to 20 from the game scene's start (the main menu's Go), as the host builds the scene,
    /// under the stand-in engine and server. Build-area units: Marvin at (0, 0), his pivots at (+-40, -40).
    /// </summary>
    public class GameSceneTests : HostTestsBase
    {
        [Fact]
        public void Job9_TheSceneStartsWithTheStageMarvinTheCountersAndTheWheelTutorial()
        {
            Start();

            Assert.Equal(new[] { "Marvin at (0, 0)", "Pivot at (-40, -40)", "Pivot at (40, -40)" }, Parts);
            // Two wheels and two springs to place, 20 races, no money and 54 kg.
            Assert.Equal(("2", "2", "20", "$0", "54kg"), (Text("WheelCounter"), Text("SpringCounter"), Text("RemainingRacesCounter"), Text("MoneyText"), Text("MassText")));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<GoalDetector>());
            // The tutorial finger starts on the add-wheel button.
            Assert.Equal("AddWheelButton", _host.Find("Finger(Clone)").transform.parent.name);
        }

        [Fact]
        public void Job10_WheelsBarsAndPivotsAreBuiltMovedOnTheGridRemovedAndReset()
        {
            Start();
            // Places a wheel on the right pivot, then drags from the left pivot to (-120, -80),
            // which builds a bar.
            Do("click AddWheelButton", "press 40 -40", "release", "press -40 -40", "move -80 -60", "move -120 -80", "release");
            Assert.Contains("Wheel at (40, -40)", Parts);
            // The bar runs from (-40, -40) to (-120, -80): its midpoint is (-80, -60) and its
            // length is √(80² + 40²) ≈ 89.4, shown as 89.
            Assert.Contains("SteelBar at (-80, -60) length 89", Parts);
            Assert.Null(GameObject.Find("Finger(Clone)"));
            // Placing the wheel used one of the two wheels, and the mass rose from 54 to 65 kg.
            Assert.Equal(("1", "65kg"), (Text("WheelCounter"), Text("MassText")));

            // With the grid on, a pivot dragged to (-165, -95) lands at (-160, -80).
            Do("click GridButton", "press -120 -80", "release", "press -120 -80", "move -140 -100", "move -165 -95", "release");
            Assert.Contains("Pivot at (-160, -80) selected", Parts);
            Do("click RemoveButton");
            Assert.Equal(4, Parts.Length);

            // Dragging in zoom mode changes no parts.
            Do("click ZoomButton", "press 40 -40", "move 100 -100", "release", "click ZoomButton");
            Assert.Equal(4, Parts.Length);
            Do("click ResetBuildButton");
            Assert.Equal(3, Parts.Length);
        }

        [Fact]
        public void Job11And19_TheBuildIsSavedOnQuittingAndOnLeavingByButtonOrBackKeyAndComesBack()
        {
            Start();
            Do("click AddWheelButton", "press 40 -40", "release");

            // Quitting saves the build, and the restart loads it back.
            _host.Quit();
            _host.Restart();
            GoToGame();
            Assert.Contains("Wheel at (40, -40)", Parts);
            // Each later step adds a part and leaves another way, first by button and then by back
            // key. The count after coming back shows that each exit saved the build.
            Do("press -40 -40", "move -120 -80", "release", "click MainMenuButton", "frames 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            GoToGame();
            Assert.Equal(6, Parts.Length);
            Do("click AddWheelButton", "press -120 -80", "release", "back", "frames 1");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            GoToGame();
            Assert.Equal(7, Parts.Length);
        }

        [Fact]
        public void Job12And14_ARaceAgainstRecordedRivalsIsDrivenToTheGoalPaidRankedSavedAndALeftRaceStaysUsed()
        {
            Start();
            Do("rivals 3");
            StartDrive("GoButton");
            // Before the drive the player stands fourth, behind all three rivals.
            Assert.Equal("4<size=25>th</size>", Text("RankingText"));
            Do("drive 3", "hit 10", "drive 8");

            // The results list four rows: the player and three rivals.
            Assert.True(_host.WaitUntil(() => _host.Find("ResultsUI/PlayersTransform").transform.childCount == 4));
            // First place pays the division's 50 on top of $0, and one of the 20 races is used.
            Assert.Equal(("81%", "+$50", 19), (Text("Health"), Text("PrizeText"), Player.RemainingRacesInCurrentShare));
            Assert.Equal(new Money(50), Player.Money);
            var saved = _host.Server.GetDivisionInfo(Player.Id, 1).TopPlayers[0];
            Assert.Equal((Player.Id, Player.BestDrive.ElapsedTime), (saved.Id, saved.BestDrive.ElapsedTime));
            // The transforms reach the server after the time does, so the test waits for their
            // count to match.
            Assert.True(_host.WaitUntil(() => saved.BestDrive.Transforms.Count == Player.BestDrive.Transforms.Count));
            Assert.InRange(saved.BestDrive.Transforms.Last().X, GameScene.GoalDistance - 1, GameScene.GoalDistance + 1);

            Do("click ContinueButton", "frames 1");
            Assert.True(_host.Find("BuildUpgradeNote").activeInHierarchy);
            StartDrive("GoButton");
            // Leaving a race by Back keeps the race used, from 19 to 18, and pays nothing.
            Do("drive 1", "click BackButton");
            Assert.True(_host.Find("BuildingUI").activeSelf);
            Assert.Equal((18, new Money(50)), (Player.RemainingRacesInCurrentShare, Player.Money));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Job13_APractiseDriveUsesNoRaceAndOfflineARaceEndsWithTheFailureNote(bool offline)
        {
            Start(offline);
            StartDrive("PractiseButton");
            Do("goal", "frames 1");
            // Practise leaves all 20 races and sets no best drive.
            Assert.Equal(20, Player.RemainingRacesInCurrentShare);
            Assert.Null(Player.BestDrive);
            Do("click ContinueButton");
            Assert.Contains("you passed the qualification", Text("MessageText"));

            Do("click OkButton");
            Player.BestDrive = new CoreObjects.Drives.Drive { ElapsedTime = TimeSpan.FromMinutes(1) };
            StartDrive("GoButton");
            Do("goal", "frames 1");
            // Offline, the results show "Offline" in place of the next share time, and a
            // connection-failed message box opens.
            Assert.True(_host.WaitUntil(() => Text("ResultsUI/NextShareText") == (offline ? "Offline" : "Next share:")));
            Assert.Equal(offline, _host.Find("MessageBox").activeSelf);
            Assert.Equal(offline, Text("MessageText") == ConnectionFailedMessages.ConnectionFailedMessage);
        }

        [Fact]
        public void Job15_WithNoRacesLeftFiveMoreCostThreeStarsOrOpenTheStarShop()
        {
            Start();
            Player.RemainingRacesInCurrentShare = 0;
            Do("frames 1");
            // With no races left, Go cannot be pressed.
            Assert.False(_host.Find("GoButton").GetComponent<UnityEngine.UI.Button>().interactable);

            Do("click BuyMoreRacesButton");
            // Below three stars, buying races opens the star shop.
            Assert.True(_host.Find("StarShopUI").activeSelf);
            Do("click BackButton");
            Player.Stars = 4;
            Do("click BuyMoreRacesButton");
            // With 4 stars, five races cost three stars and leave one. The button hides and the
            // server stores 5.
            Assert.Equal((5, 1), (Player.RemainingRacesInCurrentShare, Player.Stars));
            Assert.False(_host.Find("BuyMoreRacesButton").activeSelf);
            Assert.True(_host.WaitUntil(() => _host.Server.GetStartupData(Player.Id).Player.RemainingRacesInCurrentShare == 5));
        }

        [Fact]
        public void Job16_AnUpgradeBoughtWithMoneyWaitsThroughARestartAndSkippingWithStarsAppliesIt()
        {
            Start();
            Player.Money = new Money(1000);
            // The $300 upgrade takes the money at once but waits before it applies.
            Do("click ShopButton", "click $300");
            Assert.Equal(new Money(700), Player.Money);
            Assert.True(_host.Find("SkipWaitingButton").activeInHierarchy);

            _host.Restart();
            GoToGame();
            Player.Stars = 5;
            var grip = Player.ComponentLevels.WheelGrip;
            // After the restart the upgrade is still waiting. Skipping with stars applies it: the
            // stars drop and the wheel grip rises.
            Do("click ShopButton", "click SkipWaitingButton");
            Assert.True(Player.Stars < 5);
            Assert.True(Player.ComponentLevels.WheelGrip > grip);
            Assert.Contains(_host.Find("RoverShopUI").GetComponentsInChildren<TMP_Text>(), t => t.text == "1/5");
        }

        [Fact]
        public void Job17_DivisionInfoShowsTheServersStandingsAndTheShareTime()
        {
            Start();
            Do("rivals 2", "click DivisionInfoButton");
            Assert.True(_host.WaitUntil(() => _host.Find("TopPlayersTransform").transform.childCount == 2));

            Assert.Equal(new[] { "1. Rival 1: 12.00s", "2. Rival 2: 14.00s" }, _host.Find("TopPlayersTransform").GetComponentsInChildren<TMP_Text>().Select(t => t.text));
            // Remaining time is shown in hours and minutes, and the pattern expects 160 to 169
            // hours.
            Assert.Matches(@"^16\dh \d+min$", Text("DivisionInfoUI/RemainingTimeText"));
            Do("click BackButton");
            Assert.True(_host.Find("BuildingUI").activeSelf);
        }

        [Fact]
        public void Job18_TheGallerySavesTheRoverPutsItBackAndDeletesIt()
        {
            // Deleting the gallery images first means the saved rover gives exactly one png.
            if (RoverGalleryItem.GalleryItemImagesDirectory.Exists) RoverGalleryItem.GalleryItemImagesDirectory.Delete(true);
            Start();
            Do("click AddWheelButton", "press 40 -40", "release", "click GalleryButton", "click AddButton");
            var images = RoverGalleryItem.GalleryItemImagesDirectory.GetFiles("*.png");
            Assert.Single(images);
            Assert.True(_host.Find("RemoveButton").activeInHierarchy);

            // Resetting and then selecting the saved rover brings its wheel back.
            Do("click BackButton", "click ResetBuildButton", "click GalleryButton", "click SelectRoverButton", "click OkButton", "frames 1");
            Assert.Contains("Wheel at (40, -40)", Parts);
            Do("click GalleryButton", "click RemoveButton", "click OkButton", "frames 1");
            // Removing it deletes the image file and leaves the grid with one child.
            Assert.False(File.Exists(images[0].FullName));
            Assert.Equal(1, _host.Find("Grid").transform.childCount);
        }

        [Fact]
        public void Job20_TheRateDialogComesAfterTheFifthRaceAndTheShareLeavesTheScene()
        {
            Start();
            PlayerPrefs.SetInt(RateDialogShower.FinishedRaceCountKey, 4);
            StartDrive("GoButton");
            Do("goal", "click ContinueButton");
            Do("click OkButton");
            Assert.Contains("market://", Application.OpenedUrls.Single());

            // Sharing leaves the scene for the main menu within two frames.
            Do("share", "frames 2");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        private void Start(bool offline = false)
        {
            LogIn(offline: offline);
            GoToGame();
        }

        private void GoToGame()
        {
            WaitForMenu();
            Do("click GoButton", "frames 2");
            Assert.True(_host.Find("BuildingUI").activeSelf);
        }

        private void StartDrive(string button)
        {
            Do("click " + button);
            Assert.True(_host.WaitUntil(() => _host.Find("DrivingUI").activeSelf));
            // Once the driving UI shows, 190 frames pass before the caller's own steps.
            Do("frames 190");
        }

        /// <summary>
        /// Describes each child of Components with GameScene.Describe, in child order.
        /// </summary>
        private string[] Parts => _host.Find("Components").transform.Cast<Transform>().Select(t => GameScene.Describe(t.gameObject)).ToArray();
    }
}
