/*
 * Serializable recorded drive with an id, a start time, an elapsed time capped at 23 hours and a
 * list of position snapshots, plus a comparison that ranks drives by elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TelteZo.CoreObjects.Drives
{
    [DataContract]
    public class Drive
    {
        private TimeSpan _elapsedTime;

        public Drive()
        {
            Transforms = new List<TransformSnapshot>();
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
            set
            {
                var max = DriveTimeLimits.MaxTimeOfDrive;
                // Values above the cap are stored as the cap, so 25 hours becomes 23 hours.
                _elapsedTime = value < max ? value : max;
            }
        }

        [DataMember]
        public DateTime StartTime { get; set; }
        
        [DataMember]
        public List<TransformSnapshot> Transforms { get; set; }

        /// <summary>
        /// A null other always loses, and equal times do not count as better.
        /// </summary>
        public bool IsBetterThan(Drive other)
        {
            if (other == null)
            {
                return true;
            }

            return ElapsedTime < other.ElapsedTime;
        }
    }

    public static class DriveTimeLimits
    {
        public static TimeSpan MinTimeOfDrive => TimeSpan.Zero;
        public static TimeSpan MaxTimeOfDrive => TimeSpan.FromHours(23d);
    }
}
