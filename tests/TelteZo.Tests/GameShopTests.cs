#pragma warning disable CS0067
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelteZo.App.Game.Building.Persistence;
using TelteZo.App.Game.Common.UI;
using TelteZo.App.Game.Gallery.Images;
using TelteZo.App.Game.Gallery.Populating;
using TelteZo.App.Game.Gallery.UI;
using TelteZo.App.Game.Upgrades.Controllers;
using TelteZo.App.Game.Upgrades.Persistence;
using TelteZo.App.Game.Upgrades.UIInterfaces;
using TelteZo.App.Shared.Ads;
using TelteZo.App.StarShopping;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Gallery;
using TelteZo.Domain.Game.Audio;
using TelteZo.Domain.Game.Building.Positioning;
using TelteZo.Domain.Game.Building.Repositories;
using TelteZo.Domain.Upgrades;
using TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories;
using TelteZo.Infrastructure.DataAccess.Players;
using TelteZo.Infrastructure.DataAccess.Shop;
using TelteZo.Infrastructure.DataAccess.Shop.PendingUpgrades;
using TelteZo.UI.Game.RoverGallery;
using UnityEngine;
using Xunit;

namespace TelteZo.Tests
{
    public class GameShopTests : IDisposable
    {
        /// <summary>
        /// Ignores every screen change, so controllers can request one without any UI present.
        /// </summary>
        class Switcher : IGameUISwitcher
        {
            public void HideStarShopUI() { }
            public void SwitchToStarShopUI() { }
            public void SwitchToBuildingUI() { }
            public void SwitchToDrivingUI() { }
            public void SwitchToResultsUI() { }
            public void SwitchToRoverShopUI() { }
            public void SwitchToDivisionInfoUI() { }
            public void SwitchToRoverGalleryUI() { }
        }

        /// <summary>
        /// Hands out no player and discards saves; the tests pass _player to the controllers
        /// directly and read it back from there.
        /// </summary>
        class Players : IPlayerDataService
        {
            public Player GetPlayer() => null;
            public bool PlayerIsCreated() => true;
            public void SavePlayer(Player player) { }
        }

        /// <summary>
        /// Keeps pending upgrades in memory, keyed by (UpgradeTypeIndex, Level), so tests can read
        /// and backdate Rows directly; the first wheel upgrade is key (0, 1).
        /// </summary>
        class Pending : IPendingUpgradesDataService
        {
            public readonly Dictionary<(int, int), DateTime?> Rows = new Dictionary<(int, int), DateTime?>();
            static (int, int) Key(Upgrade u) => (u.UpgradeTypeIndex, u.Level);
            /// <summary>
            /// The first add for a key wins, and a later add with the same type and level keeps the
            /// earlier start time.
            /// </summary>
            public void AddPendingUpgradeIfNotExists(Upgrade u) { if (!Rows.ContainsKey(Key(u))) Rows[Key(u)] = u.StartTime; }
            /// <summary>
            /// Keeps only the upgrades that have a row and overwrites each kept upgrade's StartTime
            /// with the stored value, changing the caller's instances.
            /// </summary>
            public IList<Upgrade> FilterPendingUpgradesAndSetStartTimes(IList<Upgrade> upgrades) => upgrades.Where(u => Rows.ContainsKey(Key(u))).Select(u => { u.StartTime = Rows[Key(u)]; return u; }).ToList();
            public void RemovePendingUpgrade(Upgrade u) => Rows.Remove(Key(u));
            /// <summary>
            /// Gives null both when no row exists and when the stored start time is itself null.
            /// </summary>
            public DateTime? GetStartTimeOfPendingUpgrade(Upgrade u) => Rows.TryGetValue(Key(u), out var t) ? t : null;
        }

        /// <summary>
        /// Each GetRoverShop call builds a new RoverShop and stores it in RoverShop, so FirstWheel
        /// always refers to the shop built most recently.
        /// </summary>
        class Shop : IShopDataService
        {
            public RoverShop RoverShop;
            /// <summary>
            /// The wheel upgrades cost 100 and 200 and five stars each, with a one-hour wait; the
            /// motor upgrade costs 50.
            /// </summary>
            public RoverShop GetRoverShop() => RoverShop = new RoverShop(new List<UpgradeColumn>
            {
                new PlainUpgradeColumnFactory("Wheels").Create(new[] { new UpgradeCollection(new Upgrade[] { Wheel(1, 3), Wheel(2, 4) }) }),
                new LeveledUpgradeColumnFactory("Motor").Create(new[] { new UpgradeCollection(new Upgrade[] { new MotorTorqueUpgrade { Level = 1, Price = 50, StarPrice = 2, DurationInSeconds = 60, Value = 2f } }) })
            });
            /// <summary>
            /// Price scales with level: level 1 costs 100 and sets three wheels, which is the
            /// MaxWheelCount the tests expect once that upgrade finishes (start state is 2).
            /// </summary>
            static Upgrade Wheel(int level, int count) => new WheelCountUpgrade { Level = level, Price = 100 * level, StarPrice = 5, DurationInSeconds = 3600, Value = count };
        }

        class ShopUI : IRoverShopUI
        {
            public event EventHandler Enabled, Disabled, WatchRewardedVideoAdRequested, WatchVideoCancelled, NavigateBackRequested, ShowStarShopRequested;
            public bool IsEnabled => true;
            public void ShowAdButton() { }
            public void SetStarCountDirectly(int newCount) { }
            public void SetStarCountWithAnimation(int newCount) { }
            public void SetMoney(Money money) { }
        }

        /// <summary>
        /// A MonoBehaviour, so the controller can instantiate it from the prefab and the
        /// constructor can find it with FindObjectsOfType. It records what the controller sets, and
        /// Buy and Skip raise the events a button press would.
        /// </summary>
        public class Item : MonoBehaviour, ILeveledUpgradeItemUI
        {
            public event EventHandler BuyItemRequested, SkipWaitingRequested;
            public UpgradeState State;
            public bool CanBuy, CanSkip, Full;
            public void Buy() => BuyItemRequested(this, EventArgs.Empty);
            public void Skip() => SkipWaitingRequested(this, EventArgs.Empty);
            /// <summary>
            /// A new state clears Full, so Full reflects only a SetToFullState call that came after
            /// the last state change.
            /// </summary>
            public void SetState(UpgradeState state) { State = state; Full = false; }
            public void SetRemainingTime(TimeSpan remainingTime) { }
            public void SetTitle(string title) { }
            public void SetPrice(Money price) { }
            public void SetStarPrice(int starPrice) { }
            public void SetCanBuyItem(bool canBuyItem) => CanBuy = canBuyItem;
            public void SetCanSkipWaiting(bool canSkipWaiting) => CanSkip = canSkipWaiting;
            public void SetToFullState() => Full = true;
            public bool IsEnabled() => true;
            public void SetLevel(int level, int maxLevel) { }
        }

        public class Column : MonoBehaviour, IUpgradeColumnUI
        {
            public void SetImageName(string path) { }
            public bool ShowCounter { set { } }
            public int ItemCount { get; set; }
        }

        /// <summary>
        /// Every call creates a fresh prefab through EngineLoop. The leveled item prefab is the
        /// plain one, so every upgrade item the controller creates is an Item.
        /// </summary>
        class Configuration : IRoverShopUIConfiguration
        {
            public Transform GetUpgradeColumnParentTransform() => new GameObject("Columns").transform;
            public GameObject GetUpgradeColumnPrefab() => EngineLoop.NewPrefab("Column", go => go.AddComponent<Column>());
            public GameObject GetUpgradeItemPrefab() => EngineLoop.NewPrefab("Item", go => go.AddComponent<Item>());
            public GameObject GetLeveledUpgradeItemPrefab() => GetUpgradeItemPrefab();
        }

        /// <summary>
        /// Never raises its events, so no star purchase completes during these tests.
        /// </summary>
        class Stars : IStarShop
        {
            public event EventHandler<StarShopInitializedEventArgs> StarShopInitialized;
            public event EventHandler<StarShopProductEventArgs> ProductPurchasedSuccessfully;
            public event EventHandler<StarShopErrorEventArgs> ErrorOccured;
            public void BeginInitialize() { }
            public void BuyProduct(StarShopProduct starShopProduct) { }
        }

        /// <summary>
        /// A unique folder per test instance keeps saved files of different tests apart.
        /// </summary>
        readonly string _dataPath = Path.Combine(Path.GetTempPath(), "TelteZoShopTests" + Guid.NewGuid());
        /// <summary>
        /// 150 money buys the level-1 wheel (100) but leaves 50, too little for level 2 (200). Four
        /// stars is one short of the five-star skip price.
        /// </summary>
        readonly Player _player = new Player { Money = new Money(150), Stars = 4, UpgradingStatus = new UpgradingStatus() };
        readonly ComponentLevels _levels = ComponentLevels.CreateStartStateLevels();
        readonly Pending _pending = new Pending();
        readonly Players _players = new Players();
        readonly Shop _shop = new Shop();
        readonly UpgradeControllerManager _manager;
        readonly List<Item> _items;

        /// <summary>
        /// Resets the engine first so objects left over from an earlier test are not found. Data
        /// paths are set before any controller runs. The RoverShopUIController is built only for
        /// its side effects, creating the item objects collected on the last line.
        /// </summary>
        public GameShopTests()
        {
            EngineLoop.Reset();
            Directory.CreateDirectory(_dataPath);
            Application.SetDataPaths(_dataPath, null);
            _manager = new UpgradeControllerManager(_player, _levels, _pending, _players);
            // The decorator combines the fake shop with the pending rows and levels. Calling its
            // GetRoverShop with an expired pending row raises the level and clears the row, as the
            // restart case below relies on.
            var decorator = new ShopDataServiceWithSyncronizingDecorator(_shop, _pending, _players, _player, _levels);
            new RoverShopUIController(new ShopUI(), new Configuration(), new Switcher(), decorator, _manager, _players, new Stars(), GameDrivingTests.Fake<IGameAudioPlayer>.New().It, _player, new VoluntaryAdManager(_players));
            _items = UnityEngine.Object.FindObjectsOfType<Item>().ToList();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Application.SetDataPaths(null, null);
            Directory.Delete(_dataPath, true);
        }

        /// <summary>
        /// The level-1 wheel upgrade of the most recently built shop.
        /// </summary>
        Upgrade FirstWheel => _shop.RoverShop.AllUpgrades.First();

        [Fact]
        public void AnUpgradeBoughtWithTooLittleMoneyIsRefused()
        {
            // 99 is one short of the 100 price, so the item is not buyable and Buy changes
            // nothing.
            _player.Money = new Money(99);
            Assert.False(_items[0].CanBuy);
            _items[0].Buy();
            Assert.Equal(new Money(99), _player.Money);
            Assert.Empty(_pending.Rows);
            Assert.Equal(UpgradeState.Ready, _items[0].State);

            _player.Money = new Money(150);
            Assert.True(_items[0].CanBuy);
            Assert.False(_items[1].CanBuy);
            _items[0].Buy();
            // 150 - 100 = 50. The wheel count stays 2 until the one-hour wait ends.
            Assert.Equal(new Money(50), _player.Money);
            Assert.Equal(UpgradeState.Upgrading, _items[0].State);
            Assert.True(_pending.Rows.ContainsKey((0, 1)));
            Assert.Equal(2, _levels.MaxWheelCount);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AWaitThatEndsAppliesTheLevel(bool afterRestart)
        {
            // The first Update runs right after buying, well inside the 3600-second wait, so the
            // level is not applied yet.
            _items[0].Buy();
            _manager.Update();
            Assert.Equal(2, _levels.MaxWheelCount);

            var levels = _levels;
            if (afterRestart)
            {
                // Backdating the stored row by two hours, then syncing a fresh decorator with
                // start-state levels, mimics a restart after the wait ended.
                _pending.Rows[(0, 1)] = DateTime.UtcNow.AddHours(-2);
                levels = ComponentLevels.CreateStartStateLevels();
                new ShopDataServiceWithSyncronizingDecorator(_shop, _pending, _players, _player, levels).GetRoverShop();
            }
            else
            {
                // Here the live upgrade instance is backdated instead, so the running manager
                // finishes it on the next Update.
                FirstWheel.StartTime = DateTime.UtcNow.AddHours(-2);
                _manager.Update();
                Assert.True(_items[0].Full);
                // The second wheel level stays unbuyable because only 50 money is left.
                Assert.False(_items[1].CanBuy);
            }

            Assert.Equal(3, levels.MaxWheelCount);
            Assert.Equal(1, _player.UpgradingStatus.GetLevelOfUpgradeType(0));
            Assert.Empty(_pending.Rows);
        }

        [Fact]
        public void SkippingTheWaitCostsStars()
        {
            _items[0].Buy();
            // Four stars are below the five-star price, so skipping is refused and the level stays
            // 2.
            Assert.False(_items[0].CanSkip);
            _items[0].Skip();
            Assert.Equal(2, _levels.MaxWheelCount);

            _player.Stars = 7;
            Assert.True(_items[0].CanSkip);
            _items[0].Skip();
            // 7 - 5 = 2. The skip applies the level at once and removes the pending row.
            Assert.Equal(2, _player.Stars);
            Assert.Equal(3, _levels.MaxWheelCount);
            Assert.Empty(_pending.Rows);
        }

        /// <summary>
        /// Records the image set by the controller; Save and Delete raise the events that the
        /// item's buttons would.
        /// </summary>
        class GalleryItem : IRoverGalleryItemUI
        {
            public event EventHandler SaveCurrentRoverRequested, DeleteRequested, SelectRoverRequested;
            public Texture2D Image;
            public void SetRoverImage(Texture2D imageAsTexture) => Image = imageAsTexture;
            public void HideAddButton() { }
            public void Destroy() { }
            public void Save() => SaveCurrentRoverRequested(this, EventArgs.Empty);
            public void Delete() => DeleteRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Serves as both the object factory and the gallery screen; Show raises Enabled, and Items
        /// grows with each instantiated item.
        /// </summary>
        class Gallery : IGalleryObjectsInstantiater, IRoverGalleryUI
        {
            public List<GalleryItem> Items = new List<GalleryItem>();
            public event EventHandler Enabled, Disabled;
            public bool IsEnabled => true;
            public void Show() => Enabled(this, EventArgs.Empty);
            public IRoverGalleryItemUI InstantiateGalleryObject() { var item = new GalleryItem(); Items.Add(item); return item; }
            public void ClearGalleryObjects() => Items.Clear();
        }

        [Fact]
        public void TheGalleryHoldsEighteenRoversAndADeletedOneLeavesNoFiles()
        {
            // Starts from an empty image folder so the file counts below count only this test's
            // images.
            if (RoverGalleryItem.GalleryItemImagesDirectory.Exists) RoverGalleryItem.GalleryItemImagesDirectory.Delete(true);
            Camera camera = null;
            EngineLoop.Build(() =>
            {
                camera = new GameObject("RoverCaptureCamera").AddComponent<Camera>();
                // The capturer is 16 pixels wide, which is the width each saved image is checked
                // against.
                camera.gameObject.AddComponent<CameraImageCapturer>().ImageWidth = 16;
            });
            // One frame lets the newly built camera objects start before capturing.
            EngineLoop.Tick(0.016f);
            var gallery = new Gallery();
            new RoverGalleryUIController(gallery, gallery, new RoverImageCapturer(camera), new DivisionComponentsPersistentHandler(new BuildComponentRepository(new MarvinPivotPositionProvider()), new BuildComponentSerializer(), new Division()), new Switcher());

            gallery.Show();
            // Each save goes through the last item in the list.
            for (var i = 0; i < 18; i++) gallery.Items.Last().Save();

            Assert.Equal(18, gallery.Items.Count);
            Assert.All(gallery.Items, item => Assert.Equal(16, item.Image.width));
            var files = RoverGalleryItem.GalleryItemImagesDirectory.GetFiles();
            Assert.Equal(18, files.Length);

            gallery.Items[0].Delete();
            // Takes the earliest created image file, with ties broken by name, as the deleted
            // first item's image. Its name without extension is parsed as a Guid to find the
            // PlayerPrefs key of that rover's saved components.
            var key = RoverGalleryItem.GetComponentSerializationKey(Guid.Parse(Path.GetFileNameWithoutExtension(files.OrderBy(f => f.CreationTimeUtc).ThenBy(f => f.Name).First().Name)));
            Assert.Equal(17, RoverGalleryItem.GalleryItemImagesDirectory.GetFiles().Length);
            Assert.False(PlayerPrefs.HasKey(key));
            // After the deletion the last item holds no image.
            Assert.Null(gallery.Items.Last().Image);
        }
    }
}
