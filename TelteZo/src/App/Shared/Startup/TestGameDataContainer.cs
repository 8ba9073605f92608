/*
 * Builds a fixed sample player and division for test setups. Each call creates new objects, so
 * players from separate calls never share a Division instance, and the division's next share time
 * is measured from the moment of the call.
 */
using System;
using System.Collections.Generic;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.Startup
{
    public class TestGameDataContainer
    {
        public TestGameDataContainer() { }


        /// <summary>
        /// Returns a player with preset id, name, money and star values, no best drive and empty
        /// practice-division lists; its division is a fresh one from GetTestDivision.
        /// </summary>
        public static Player GetTestPlayer()
        {
            var testPlayer = new Player
            {
                                 Id = 160,
                                 Name = "Tester",
                                 Division = GetTestDivision(),
                                 Money = new Money(53000000),
                                 Stars = 9000,
                                 RemainingRacesInCurrentShare = 2,
                                 BestDrive = null,
                                 UpgradingStatus = new UpgradingStatus(),
                                 AlreadyPractisedDivisions = new List<Division>()
                             };
            testPlayer.SetPractiseDivisions(new List<Division>());
            return testPlayer;
        }


        public static Division GetTestDivision()
        {
            // NextShareTime is five hours after the current UTC time, so it moves with each call;
            // the rewards for the top three places are 50, 20 and 10.
            return new Division
                       {
                           Id = 1,
                           Name = "Euclidea",
                           NextShareTime = DateTime.UtcNow.AddHours(5),
                           RewardConfiguration = new DivisionRewardConfiguration
                                                     {
                                                         RewardOfFirst = 50,
                                                         RewardOfSecond = 20,
                                                         RewardOfThird = 10
                                                     }
                       };
        }
    }
}
