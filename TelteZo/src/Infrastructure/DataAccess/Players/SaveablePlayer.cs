/*
 * Turns a Player into a flat SQLite row and back. Scalar fields are copied directly, division
 * lists are stored as JSON arrays of division Ids, and the best drive and upgrading status are
 * stored as JSON text. CreateFromPlayer produces the row for saving. ToPlayer rebuilds the Player
 * and needs the full list of divisions, because the row keeps only their Ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;
using SQLite;

namespace TelteZo.Infrastructure.DataAccess.Players
{
    public class SaveablePlayer
    {
        /// <summary>
        /// The parameterless constructor lets SQLite-net create instances when it reads rows.
        /// </summary>
        public SaveablePlayer()
        {
        }

        public static SaveablePlayer CreateFromPlayer(Player player)
        {
            // A player without a division is saved with DivisionId 1. On load this becomes
            // whichever division has Id 1, or null if no such division exists.
            int divisionId = player.Division != null ? player.Division.Id : 1;

            return new SaveablePlayer
            {
                Id = player.Id,
                Name = player.Name,
                Money = player.Money.TotalMoney,
                Stars = player.Stars,
                HasEarnedMoneyFromRace = player.HasEarnedMoneyFromRace,
                DivisionId = divisionId,
                RemainingRacesInCurrentShare = player.RemainingRacesInCurrentShare,
                SerializedPractiseDivisionIds = SerializeListOfDivisions(player.PractiseDivisions),
                SerializedAlreadyPractisedDivisiondIds = SerializeListOfDivisions(player.AlreadyPractisedDivisions),
                SerializedBestDrive = JsonConvert.SerializeObject(player.BestDrive),
                SerializedUpgradingStatus = JsonConvert.SerializeObject(player.UpgradingStatus)
            };
        }

        private static string SerializeListOfDivisions(IList<Division> divisions)
        {
            // For example, divisions with Ids 3 and 5 are stored as "[3,5]".
            List<int> divisionIds = divisions.Select(d => d.Id).ToList();
            return JsonConvert.SerializeObject(divisionIds);
        }

        /// <summary>
        /// This key is the player's own Id rather than an auto-incremented one, so saving the same
        /// player again refers to the same row.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Only Money.TotalMoney is stored, and ToPlayer wraps it in a new Money object again.
        /// </summary>
        public int Money { get; set; }

        public bool HasEarnedMoneyFromRace { get; set; }

        public int Stars { get; set; }

        public int DivisionId { get; set; }

        public int RemainingRacesInCurrentShare { get; set; }

        public string SerializedPractiseDivisionIds { get; set; }

        public string SerializedAlreadyPractisedDivisiondIds { get; set; }

        public string SerializedBestDrive { get; set; }

        public string SerializedUpgradingStatus { get; set; }

        public Player ToPlayer(IList<Division> allDivisions)
        {
            var practisableDivisions = ConvertSerializedDivisionIdsToDivisions(SerializedPractiseDivisionIds, allDivisions);
            var alreadyPractisedDivisions = ConvertSerializedDivisionIdsToDivisions(SerializedAlreadyPractisedDivisiondIds, allDivisions);

            Player player = new Player();
            player.Id = Id;
            player.Name = Name;
            player.Money = new Money(Money);
            player.Stars = Stars;
            player.HasEarnedMoneyFromRace = HasEarnedMoneyFromRace;
            // This is null when no division in allDivisions has the stored Id.
            player.Division = allDivisions.FirstOrDefault(d => d.Id == DivisionId);
            player.RemainingRacesInCurrentShare = RemainingRacesInCurrentShare;
            player.BestDrive = JsonConvert.DeserializeObject<Drive>(SerializedBestDrive);
            player.UpgradingStatus = JsonConvert.DeserializeObject<UpgradingStatus>(SerializedUpgradingStatus);
            player.AlreadyPractisedDivisions = alreadyPractisedDivisions;
            player.SetPractiseDivisions(practisableDivisions);
            return player;
        }

        private List<Division> ConvertSerializedDivisionIdsToDivisions(string serialization, IList<Division> allDivisions)
        {
            List<int> divisionIds = JsonConvert.DeserializeObject<List<int>>(serialization);
            // The result keeps the order of allDivisions, not the stored order. Stored Ids with no
            // matching division are dropped, and a repeated Id still yields that division once.
            return allDivisions.Where(d => divisionIds.Contains(d.Id)).ToList();
        }
    }
}
