/*
 * Holds reward amounts for the first four rankings and picks one for a given ranking.
 */
namespace TelteZo.CoreObjects.Divisioning
{
    public class DivisionRewardConfiguration
    {
        public int RewardOfFirst { get; set; }
        public int RewardOfSecond { get; set; }
        public int RewardOfThird { get; set; }
        public int RewardOfFourth { get; set; }

        /// <summary>
        /// Returns 0 when opponentCount is below 3 or ranking is outside 1 to 4; for example,
        /// ranking 2 with 5 opponents gives RewardOfSecond, and ranking 1 with 2 opponents gives 0.
        /// </summary>
        public int GetRewardForRanking(int ranking, int opponentCount)
        {
            if (opponentCount < 3)
            {
                return 0;
            }

            switch (ranking)
            {
                case 1:
                    return RewardOfFirst;
                case 2:
                    return RewardOfSecond;
                case 3:
                    return RewardOfThird;
                case 4:
                    return RewardOfFourth;
                default:
                    return 0;
            }
        }
    }
}
