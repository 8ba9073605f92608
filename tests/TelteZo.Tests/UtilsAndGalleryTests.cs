/*
 * Checks the screen text helpers for remaining time, ordinals, seconds, percentages and best drive
 * times, plus child GameObject traversal, and when the rover gallery offers an extra empty slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.Domain.Gallery;
using TelteZo.UI.Common;
using UnityEngine;
using Xunit;

namespace TelteZo.Tests
{
    public class UtilsAndGalleryTests
    {
        [Theory]
        [InlineData(2 * 3600 + 5 * 60 + 9, "2h 5min")]
        [InlineData(59 * 60 + 7, "59min 7s")]
        [InlineData(-30, "0min 0s")]
        public void RemainingTimeDropsSecondsAboveAnHourAndClampsOverdue(int seconds, string expected)
        {
            // 2h 5min 9s prints as 2h 5min, dropping the seconds; overdue time prints as 0min 0s.
            Assert.Equal(expected, Utils.FormatRemainingTime(TimeSpan.FromSeconds(seconds)));
        }

        /// <summary>
        /// 12 and 112 take th though they end in 2, while 23 takes rd; 0 gets no suffix.
        /// </summary>
        [Theory]
        [InlineData(1, "1<size=25>st</size>")]
        [InlineData(12, "12<size=25>th</size>")]
        [InlineData(23, "23<size=25>rd</size>")]
        [InlineData(112, "112<size=25>th</size>")]
        [InlineData(0, "0")]
        public void OrdinalsTakeTheTeensRuleFirst(int number, string expected)
        {
            Assert.Equal(expected, Utils.AddOrdinal(number));
        }

        [Fact]
        public void TimesAndPercentagesAreFormattedForTheScreens()
        {
            // Missing values show a dash; 0.256 rounds to 26%; a new player without a best drive
            // shows a dash.
            Assert.Equal("-", Utils.FormatToSeconds(null));
            Assert.Equal("26%", Utils.FormatPercentage(0.256));
            Assert.Equal("-", Utils.FormatTimeOfBestDriveOfPlayer(new CoreObjects.Players.Player()));
        }

        [Fact]
        public void IteratingChildrenVisitsTheRootAndEachChildOnce()
        {
            var root = new GameObject("Root");
            var child = new GameObject("Child");
            child.transform.SetParent(root.transform);
            new GameObject("GrandChild").transform.SetParent(child.transform);
            var visited = new List<string>();

            // With true the walk reaches the grandchild; with false it stops at direct children,
            // and both visit the root first.
            Utils.IterateChildren(root, go => visited.Add(go.name), true);
            Utils.IterateChildren(root, go => visited.Add(go.name), false);

            Assert.Equal(new[] { "Root", "Child", "GrandChild", "Root", "Child" }, visited);
            EngineLoop.Reset();
        }

        [Fact]
        public void GalleryOffersAnEmptyItemOnlyWhileAllAreFilledAndBelowEighteen()
        {
            // 17 filled items leave room for one more; an unfilled item, or an 18th filled one,
            // turns the offer off.
            var items = Enumerable.Range(0, 17).Select(i => Filled()).ToList();
            Assert.True(new RoverGallery(items).EmptyItemShouldBeAdded);

            Assert.False(new RoverGallery(new List<RoverGalleryItem>(items) { new RoverGalleryItem(Guid.NewGuid()) }).EmptyItemShouldBeAdded);
            Assert.False(new RoverGallery(new List<RoverGalleryItem>(items) { Filled() }).EmptyItemShouldBeAdded);
        }

        /// <summary>
        /// An item counts as filled once SetData has given it data.
        /// </summary>
        private static RoverGalleryItem Filled()
        {
            var item = new RoverGalleryItem(Guid.NewGuid());
            item.SetData(new byte[] { 1 }, "[]");
            return item;
        }
    }
}
