/*
 * Maps a row of the Divisions table, keyed by Id. It converts the row into a Division, grouping
 * the four reward columns into the division's reward configuration.
 */
using SQLite;
using TelteZo.CoreObjects.Divisioning;

namespace TelteZo.Infrastructure.DataAccess.Divisions
{
    /// <summary>
    /// A row of the configuration database's division table.
    /// </summary>
    [Table("Divisions")]
    public class SaveableDivision
    {
        /// <summary>
        /// The key that DivisionDataService's lookup uses and its listing orders by.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }

        public int PractiseModePrice { get; set; }

        public int RewardOfFirst { get; set; }

        public int RewardOfSecond { get; set; }

        public int RewardOfThird { get; set; }

        public int RewardOfFourth { get; set; }

        public Division ToDivision()
        {
            return new Division
            {
                Id = Id,
                Name = Name,
                PractiseModePrice = PractiseModePrice,
                RewardConfiguration = new DivisionRewardConfiguration
                {
                    RewardOfFirst = RewardOfFirst,
                    RewardOfSecond = RewardOfSecond,
                    RewardOfThird = RewardOfThird,
                    RewardOfFourth = RewardOfFourth
                }
            };
        }
    }
}
