using System;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Game.Results
{
    /// <summary>
    /// What the results screen shows of one finished drive, race or practise.
    /// </summary>
    public class DriveResult
    {
        public bool WasRacing { get; set; }


        public bool RoverDestroyed { get; set; }


        public TimeSpan Time { get; set; }


        /// <summary>
        /// Between 0 and 1.
        /// </summary>
        public double RemainingHealth { get; set; }


        /// <summary>
        /// 1 for the winner of this drive; 0 when there is no ranking (practise).
        /// </summary>
        public int PlayerRankingInThisDrive { get; set; }


        public Money MoneyBeforeDrive { get; set; }


        public Money EarnedMoney { get; set; }


        public bool ShowFirstValidCompetitionNote { get; set; }
    }
}
