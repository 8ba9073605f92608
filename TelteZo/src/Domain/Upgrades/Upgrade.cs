using System;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Upgrades
{
    /// <summary>
    /// One level of an upgrade type: a row of that type's table in the configuration database. Level
    /// 0 is the rover's start state, so the first upgrade of a type has level 1.
    /// </summary>
    public abstract class Upgrade
    {
        public int Level { get; set; }

        public string Title { get; set; }

        public int Price { get; set; }

        /// <summary>
        /// Stars that skip the wait.
        /// </summary>
        public int StarPrice { get; set; }

        public int DurationInSeconds { get; set; }

        /// <summary>
        /// The value the upgraded component level takes.
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Set while the upgrade is bought and waiting; not a column of the configuration database.
        /// </summary>
        public DateTime? StartTime { get; set; }

        public abstract int UpgradeTypeIndex { get; }

        public TimeSpan Duration => TimeSpan.FromSeconds(DurationInSeconds);

        public abstract void ApplyTo(ComponentLevels componentLevels);

        /// <summary>
        /// The whole duration until the upgrade is bought.
        /// </summary>
        public TimeSpan GetRemainingTime(DateTime utcNow)
        {
            if (StartTime == null)
            {
                return Duration;
            }

            var remainingTime = StartTime.Value + Duration - utcNow;
            return remainingTime > TimeSpan.Zero ? remainingTime : TimeSpan.Zero;
        }

        public bool IsFinished(DateTime utcNow)
        {
            return StartTime != null && GetRemainingTime(utcNow) == TimeSpan.Zero;
        }

        public UpgradeState GetState(DateTime utcNow)
        {
            return StartTime != null && !IsFinished(utcNow) ? UpgradeState.Upgrading : UpgradeState.Ready;
        }
    }
}
