/*
 * Checks the core value objects in isolation: Money arithmetic, ordering and printing, Drive
 * clamping and ranking, Player change events, practise divisions and equality, division rewards by
 * place, and a JSON round trip of upgrade levels.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using Xunit;

namespace TelteZo.Tests
{
    public class CoreObjectsTests
    {
        [Fact]
        public void MoneyTreatsNullAsZeroInArithmeticButNotInComparisons()
        {
            // Null acts as zero on either side of + and -, so 5 - null is 5 and null - 3 is -3,
            // yet any ordering with one null side is false; two nulls still count as >= each
            // other.
            Assert.Equal(new Money(5), new Money(5) - null);
            Assert.Equal(new Money(-3), null - new Money(3));
            Assert.Equal(new Money(8), new Money(5) + new Money(3));
            Assert.False(new Money(5) > null);
            Assert.False(null < new Money(5));
            Assert.True((Money) null >= (Money) null);
            Assert.True(new Money(5) >= new Money(5));
            Assert.True(new Money(4) <= new Money(5));
            Assert.True(new Money(2) == Money.Zero + new Money(2));
        }

        [Theory]
        [InlineData(999, "$999")]
        [InlineData(1000, "$1000")]
        [InlineData(2500, "$2.5K")]
        [InlineData(1000000, "$1000K")]
        [InlineData(1500000, "$1.5M")]
        public void MoneyPrintsWithStrictThresholds(int total, string expected)
        {
            // Exactly 1000 and exactly 1000000 stay in the lower unit, printing $1000 and $1000K,
            // while 2500 and 1500000 show one decimal as $2.5K and $1.5M.
            Assert.Equal(expected, new Money(total).ToString());
        }

        [Fact]
        public void DriveClampsAtTwentyThreeHoursAndComparesByTime()
        {
            var slow = new Drive { ElapsedTime = TimeSpan.FromHours(30) };
            var fast = new Drive { ElapsedTime = TimeSpan.FromSeconds(40) };

            // Thirty hours is stored as 23; IsBetterThan means a strictly shorter time, so an
            // equal time is not better and any drive beats null.
            Assert.Equal(TimeSpan.FromHours(23), slow.ElapsedTime);
            Assert.True(fast.IsBetterThan(slow));
            Assert.False(slow.IsBetterThan(fast));
            Assert.False(fast.IsBetterThan(new Drive { ElapsedTime = TimeSpan.FromSeconds(40) }));
            Assert.True(slow.IsBetterThan(null));
        }

        [Fact]
        public void PlayerRaisesEventsOnlyOnChange()
        {
            var player = new Player { Money = new Money(10), Stars = 3 };
            var raised = new List<string>();
            StarsChangedEventArgs starsArgs = null;
            player.MoneyChanged += (s, e) => raised.Add("money");
            player.StarsChanged += (s, e) => { raised.Add("stars"); starsArgs = e; };
            player.RemainingRacesChanged += (s, e) => raised.Add("races");

            // A new Money equal to the old one and the same star count raise nothing; Changement
            // is new minus old stars, 5 - 3 = 2.
            player.Money = new Money(10);
            player.Stars = 3;
            Assert.Empty(raised);

            player.Money = new Money(11);
            player.Stars = 5;
            player.RemainingRacesInCurrentShare = 4;
            Assert.Equal(new[] { "money", "stars", "races" }, raised);
            Assert.Equal(2, starsArgs.Changement);
        }

        [Fact]
        public void PlayerAddsAPractiseDivisionOnceByIdAndComparesById()
        {
            var player = new Player { Id = 7 };
            player.SetPractiseDivisions(new[] { new Division { Id = 1 } });
            var changes = 0;
            player.PractiseDivisionsChanged += (s, e) => changes++;

            // The Id 1 copy is ignored despite its other name, so only Id 2 fires the event;
            // players compare by Id alone, and one never given SetPractiseDivisions throws on add.
            player.AddPractiseDivision(new Division { Id = 1, Name = "copy" });
            player.AddPractiseDivision(new Division { Id = 2 });

            Assert.Equal(2, player.PractiseDivisions.Count);
            Assert.Equal(1, changes);
            Assert.True(player == new Player { Id = 7, Name = "other" });
            Assert.Throws<NullReferenceException>(() => new Player().AddPractiseDivision(new Division()));
        }

        [Theory]
        [InlineData(1, 3, 100)]
        [InlineData(4, 5, 10)]
        [InlineData(5, 5, 0)]
        [InlineData(1, 2, 0)]
        public void RewardPaysTheFirstFourPlacesWhenThreeOpponentsRace(int ranking, int opponents, int expected)
        {
            var configuration = new DivisionRewardConfiguration
            {
                RewardOfFirst = 100, RewardOfSecond = 50, RewardOfThird = 20, RewardOfFourth = 10
            };

            // The rows expect the top four places paid with 3 or 5 opponents, nothing for 5th, and
            // nothing even for 1st with only 2 opponents.
            Assert.Equal(expected, configuration.GetRewardForRanking(ranking, opponents));
        }

        [Fact]
        public void UpgradingStatusSurvivesAJsonRoundTrip()
        {
            var status = new UpgradingStatus();
            status.SetLevelOfUpgradeType(2, 4);

            var copy = JsonConvert.DeserializeObject<UpgradingStatus>(JsonConvert.SerializeObject(status));

            // Level 4 of type 2 survives serialisation, and a type never set reads as 0.
            Assert.Equal(4, copy.GetLevelOfUpgradeType(2));
            Assert.Equal(0, copy.GetLevelOfUpgradeType(3));
        }
    }
}
