/*
 * Tests the data-access services and the game service clients against a GameServer started for
 * each test, with the application data path in a temporary folder. The server's address reaches
 * the clients through the TELTEZO_SERVICE_ADDRESS environment variable. The tasked client delivers
 * its results through the TaskFactory, so Await pumps that factory's frames on the test thread
 * until the expected event arrives. The engine statics and that variable are process-wide, so the
 * assembly attribute turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.App.Shared.Startup;
using TelteZo.App.Shared.Threading.Factories;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Upgrades;
using TelteZo.Domain.Upgrades.Creating.Configuration;
using TelteZo.Infrastructure.DataAccess.Common;
using TelteZo.Infrastructure.DataAccess.Divisions;
using TelteZo.Infrastructure.DataAccess.Drives;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.DataAccess.Shop;
using TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades;
using TelteZo.Infrastructure.ServiceAccess;
using TelteZo.Stubs.GameServer;
using UnityEngine;
using Xunit;

// The engine's statics and the server address are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelteZo.Tests
{
    public class InfrastructureTests : IDisposable
    {
        private readonly DatabasePathProvider _paths = new DatabasePathProvider();
        private readonly TaskFactory _taskFactory = new TaskFactory();
        private GameServer _server;

        public InfrastructureTests()
        {
            // Each test gets a fresh data folder; Dispose deletes it through
            // Application.persistentDataPath.
            Application.SetDataPaths(Directory.CreateTempSubdirectory().FullName, null);
            StartServer();
        }

        public void Dispose()
        {
            // A test may stop the server and start another one; _server then holds the latest,
            // which is the one disposed here.
            _server.Dispose();
            Environment.SetEnvironmentVariable("TELTEZO_SERVICE_ADDRESS", null);
            // The folder is deleted before the data paths are cleared, because its path is read
            // from Application.
            Directory.Delete(Application.persistentDataPath, true);
            Application.SetDataPaths(null, null);
        }

        /// <summary>
        /// A new service on every access, so each read comes from the saved files and not from an
        /// earlier instance.
        /// </summary>
        private LocalPlayerDataService Players => new LocalPlayerDataService(_paths, new DivisionDataService(_paths));

        private void StartServer()
        {
            _server = GameServer.Start();
            // The address is set after start, so clients created from here on reach this server.
            Environment.SetEnvironmentVariable("TELTEZO_SERVICE_ADDRESS", _server.Address);
        }

        private TaskedGameServiceClient CreateTaskedClient() =>
            new TaskedGameServiceClient(new OfflineSafeGameServiceClient(Players), _taskFactory, new DriveDataService(_paths));

        /// <summary>
        /// Runs the task factory's frames until the event comes.
        /// </summary>
        private T Await<T>(Action<EventHandler<T>> subscribe, Action begin) where T : EventArgs
        {
            T result = null;
            subscribe((sender, e) => result = e);
            begin();
            // Subscribing before begin catches an event raised during begin itself. The loop polls
            // every 5 ms for up to 30 seconds and returns null if nothing arrives.
            for (var deadline = DateTime.UtcNow.AddSeconds(30); result == null && DateTime.UtcNow < deadline; Thread.Sleep(5))
            {
                _taskFactory.Update();
            }

            return result;
        }

        [Fact]
        public void PostDriveRankingsAndLimitsAreCopiedBackAndBestDrivesReplayAsOpponents()
        {
            var client = new GameServiceClient();
            var division = new DivisionDataService(_paths).GetLocalDivision(1);
            var slow = client.CreatePlayer("Slow");
            slow.BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(40) };
            // Saving Slow's 40-second drive stores it on the server as the best drive in that
            // division.
            client.CalculateAndSavePostDriveData(division, slow, new List<Player> { slow });
            slow.BestDrive.Transforms.Add(new TransformSnapshot { X = 2, SecondsFromStart = 0.5 });
            client.SaveDriveTransforms(slow.BestDrive);

            var fast = client.CreatePlayer("Fast");
            fast.Division = division;
            // Slow's saved drive comes back as Fast's only opponent, carrying its transform with X
            // = 2.
            var opponent = client.LoadOpponentsForPlayer(fast, 3).Single();
            fast.BestDrive = new Drive { ElapsedTime = TimeSpan.FromSeconds(30) };
            var participants = new List<Player> { opponent, fast };
            client.CalculateAndSavePostDriveData(division, fast, participants);

            Assert.Equal(("Slow", 2d), (opponent.Name, opponent.BestDrive.Transforms.Single().X));
            // Fast's 30 s beats Slow's 40 s, so the ranking is (2, 0) for Slow and (1, 1) for
            // Fast. The division's limits become 30 s to advance and 40 s to drop.
            Assert.Equal(new[] { (2, 0d), (1, 1d) }, participants.Select(p => (p.Ranking, p.RelativeRanking)));
            Assert.NotEqual(slow.BestDrive.Id, fast.BestDrive.Id);
            Assert.Equal((true, 30d, 40d), (division.TimeLimitsAreCalculated, division.AdvanceLimitTime.TotalSeconds, division.DropLimitTime.TotalSeconds));
        }

        [Fact]
        public void OfflinePlayerIsCreatedOnTheServerOnceItAnswers()
        {
            // With the server stopped, creating a player fails and reports the exception.
            _server.Dispose();
            var client = CreateTaskedClient();
            var created = Await<PlayerCreatedEventArgs>(h => client.PlayerCreated += h, () => client.BeginCreatePlayer("Ada"));
            Assert.Equal((false, null), (created.Succeeded, created.Player));
            Assert.NotNull(created.Exception);

            var offlinePlayer = new Player { Id = -1, Name = "Ada", Money = Money.Zero, UpgradingStatus = new UpgradingStatus() };
            offlinePlayer.SetPractiseDivisions(new List<Division>());
            Players.SavePlayer(offlinePlayer);
            // A locally saved player with Id -1 cannot load startup data while offline, and the
            // local record keeps Id -1.
            Assert.False(Await<StartupDataLoadedEventArgs>(h => client.StartupDataLoaded += h, () => client.BeginLoadStartupData(-1)).Succeeded);
            Assert.Equal(-1, Players.GetPlayer().Id);

            StartServer();
            // Once the server is back, loading startup data for -1 creates the player there and
            // stores the positive server id locally.
            var loaded = Await<StartupDataLoadedEventArgs>(h => client.StartupDataLoaded += h, () => client.BeginLoadStartupData(-1));
            Assert.Equal("Ada", loaded.StartupData.Player.Name);
            Assert.Equal(loaded.StartupData.Player.Id, Players.GetPlayer().Id);
            Assert.True(loaded.StartupData.Player.Id > 0);
        }

        [Fact]
        public void SavedPlayerComesBackWhole()
        {
            var divisions = new DivisionDataService(_paths).GetAllLocalDivisions();
            var player = new Player
            {
                Id = 7, Name = "Ada", Money = new Money(1234), Stars = 5, HasEarnedMoneyFromRace = true, Division = divisions[1], RemainingRacesInCurrentShare = 3,
                BestDrive = new Drive { Id = 2, ElapsedTime = TimeSpan.FromSeconds(31) }, UpgradingStatus = new UpgradingStatus(), AlreadyPractisedDivisions = { divisions[3] }
            };
            player.UpgradingStatus.SetLevelOfUpgradeType(3, 2);
            player.SetPractiseDivisions(new[] { divisions[2] });
            // Nothing has been saved yet in this test's fresh folder.
            Assert.False(Players.PlayerIsCreated());

            Players.SavePlayer(player);
            // The second save replaces the first, so the loaded player has Id 8.
            player.Id = 8;
            Players.SavePlayer(player);
            var loaded = Players.GetPlayer();

            Assert.Equal((8, "Ada", 1234, 5, true, 2, 3, 31d), (loaded.Id, loaded.Name, loaded.Money.TotalMoney, loaded.Stars, loaded.HasEarnedMoneyFromRace, loaded.Division.Id, loaded.RemainingRacesInCurrentShare, loaded.BestDrive.ElapsedTime.TotalSeconds));
            Assert.Equal((2, 3, 4), (loaded.UpgradingStatus.GetLevelOfUpgradeType(3), loaded.PractiseDivisions.Single().Id, loaded.AlreadyPractisedDivisions.Single().Id));
        }

        [Fact]
        public void PendingUpgradeIsKeptOncePerTypeAndLevel()
        {
            var service = new PendingUpgradesDataService(_paths);
            var wheel = new WheelCountUpgrade { Level = 1, StartTime = new DateTime(2030, 1, 1) };
            service.AddPendingUpgradeIfNotExists(wheel);
            // Same type and level as the first add, so this start time (2031) is ignored.
            service.AddPendingUpgradeIfNotExists(new WheelCountUpgrade { Level = 1, StartTime = new DateTime(2031, 1, 1) });
            service.AddPendingUpgradeIfNotExists(new SpringCountUpgrade { Level = 1 });
            var candidates = new List<Upgrade> { new WheelCountUpgrade { Level = 1 }, new WheelCountUpgrade { Level = 2 }, new SpringCountUpgrade { Level = 1 } };

            Assert.Equal(new DateTime(2030, 1, 1), service.GetStartTimeOfPendingUpgrade(new WheelCountUpgrade { Level = 1 }));
            // The level-2 wheel has no row and is filtered out; the kept instances get their
            // stored start times.
            Assert.Equal(new[] { candidates[0], candidates[2] }, service.FilterPendingUpgradesAndSetStartTimes(candidates));
            Assert.Equal(new DateTime(2030, 1, 1), candidates[0].StartTime);
            service.RemovePendingUpgrade(wheel);
            Assert.Null(service.GetStartTimeOfPendingUpgrade(wheel));
        }

        [Fact]
        public void ConfigurationDatabaseHoldsTheShopAndTheDivisions()
        {
            var shop = new ShopDataService(_paths, new ShopConfiguration()).GetRoverShop();
            var divisions = new DivisionDataService(_paths);

            // Four columns: two plain ones with four items each and two leveled ones with two
            // items each.
            Assert.Equal(new[] { (4, false), (4, false), (2, true), (2, true) }, shop.UpgradeColumns.Select(c => (c.Items.Count, c.ItemsAreLeveled)));
            Assert.Equal((5, 2, 1500), (shop.UpgradeColumns[3].Items[1].MaxLevel, shop.UpgradeColumns[0].Items[1].Upgrades.Single().Level, shop.UpgradeColumns[0].Items[1].Upgrades.Single().Price));
            Assert.Equal(("Pythagora", 5, 100), (divisions.GetLocalDivision(2).Name, divisions.GetLocalDivision(2).PractiseModePrice, divisions.GetLocalDivision(2).RewardConfiguration.GetRewardForRanking(1, 3)));
            Assert.Null(divisions.GetLocalDivision(99));
            // The local division names match the server's, in the same order.
            Assert.Equal(_server.Service.Divisions.Select(d => d.Name), divisions.GetAllLocalDivisions().Select(d => d.Name));
        }

        [Fact]
        public void DriveTransformsAreKeptPerDivisionInTimeOrder()
        {
            var service = new DriveDataService(_paths);
            Drive Drive(params double[] seconds) => new Drive { Transforms = seconds.Select(s => new TransformSnapshot { X = s, SecondsFromStart = s }).ToList() };
            service.SaveTransformsOfDrive(Drive(9), new Division { Id = 1 });
            // A second save for division 1 replaces the first; its snapshots, saved as 2 then 1,
            // come back in ascending order.
            service.SaveTransformsOfDrive(Drive(2, 1), new Division { Id = 1 });
            service.SaveTransformsOfDrive(Drive(5), new Division { Id = 2 });

            Assert.Equal(new[] { 1d, 2d }, service.GetTransformsOfBestDriveOfPlayer(new Division { Id = 1 }).Select(t => t.X));
            // A division with no saved drive gives an empty list.
            Assert.Empty(service.GetTransformsOfBestDriveOfPlayer(new Division { Id = 3 }));
        }
    }
}
