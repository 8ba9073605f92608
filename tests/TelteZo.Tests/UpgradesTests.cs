/*
 * Checks wheel-count upgrades against a four-level collection and a player status fixed at a
 * chosen level: which upgrade comes next, how a plain column splits bought from buyable items, and
 * how a timed upgrade finishes and applies its value.
 */
using System;
using System.Linq;
using TelteZo.CoreObjects.Players;
using TelteZo.Domain.Upgrades;
using TelteZo.Domain.Upgrades.Creating.UpgradeColumnFactories;
using Xunit;

namespace TelteZo.Tests
{
    public class UpgradesTests
    {
        /// <summary>
        /// Handed in from level 4 down to 1; price is 100 per level and value is level plus 2.
        /// </summary>
        private static UpgradeCollection Wheels() =>
            new UpgradeCollection(Enumerable.Range(1, 4).Reverse().Select(l => new WheelCountUpgrade { Level = l, Price = 100 * l, Value = l + 2 }));

        private static UpgradingStatus AtLevel(int level)
        {
            var status = new UpgradingStatus();
            status.SetLevelOfUpgradeType(new WheelCountUpgrade().UpgradeTypeIndex, level);
            return status;
        }

        /// <summary>
        /// Level 0 leads to level 1 at 100; at level 4 nothing is next and the collection counts as
        /// fully upgraded.
        /// </summary>
        [Theory]
        [InlineData(0, 1, 100)]
        [InlineData(2, 3, 300)]
        [InlineData(4, null, null)]
        public void NextUpgradeIsOneLevelAboveThePlayers(int level, int? nextLevel, int? price)
        {
            var next = Wheels().GetNextUpgrade(AtLevel(level));

            Assert.Equal((nextLevel, price), (next?.Level, next?.Price));
            Assert.Equal(level == 4, Wheels().IsFullyUpgraded(AtLevel(level)));
        }

        [Fact]
        public void PlainItemsAreBoughtInLevelOrder()
        {
            var items = new PlainUpgradeColumnFactory("Wheels").Create(new[] { Wheels() }).Items;

            // At player level 1, item one counts as bought and only item two is offered.
            Assert.Equal(new[] { (true, false), (false, true), (false, false), (false, false) },
                items.Select(i => (i.IsFullyUpgraded(AtLevel(1)), i.GetNextUpgrade(AtLevel(1)) != null)));
        }

        [Fact]
        public void BoughtUpgradeWaitsItsDurationThenAppliesItsValue()
        {
            var now = new DateTime(2030, 1, 1);
            // Started 20 s before now with a 60 s duration: 40 s remain, and it is Ready at now
            // plus 40.
            var upgrade = new WheelCountUpgrade { Level = 1, DurationInSeconds = 60, StartTime = now.AddSeconds(-20) };
            var levels = ComponentLevels.CreateStartStateLevels();
            new RoverShop(new[] { new LeveledUpgradeColumnFactory("Wheels").Create(new[] { Wheels() }) }.ToList()).ApplyUpgradingStatus(AtLevel(2), levels);

            Assert.Equal((UpgradeState.Upgrading, 40d), (upgrade.GetState(now), upgrade.GetRemainingTime(now).TotalSeconds));
            Assert.Equal((UpgradeState.Ready, true), (upgrade.GetState(now.AddSeconds(40)), upgrade.IsFinished(now.AddSeconds(40))));
            // Level 2 sets the wheel count to its value 4; springs keep their start count of 2.
            Assert.Equal((4, 2), (levels.MaxWheelCount, levels.MaxSpringCount));
        }
    }
}
