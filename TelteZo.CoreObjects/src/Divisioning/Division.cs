/*
 * Serializable division record holding its name, share timing, all-time best drive and player
 * name, advance and drop time limits, practise price and reward settings. Two divisions are equal
 * when they have the same runtime type and the same Id, so the hash, the == and != operators and
 * list lookups all compare by Id alone.
 */
using System;
using System.Runtime.Serialization;
using TelteZo.CoreObjects.Drives;

namespace TelteZo.CoreObjects.Divisioning
{
    [DataContract]
    public class Division
    {
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public DateTime NextShareTime { get; set; }
        [DataMember]
        public Drive AllTimeBestDrive { get; set; }
        [DataMember]
        public string NameOfAllTimeBestPlayer { get; set; }
        [DataMember]
        public bool TimeLimitsAreCalculated { get; set; }
        [DataMember]
        public TimeSpan DropLimitTime { get; set; }
        [DataMember]
        public TimeSpan AdvanceLimitTime { get; set; }
        
        [DataMember]
        public int PractiseModePrice { get; set; }
        [DataMember]
        public DivisionRewardConfiguration RewardConfiguration { get; set; }

        /// <summary>
        /// Copies only the two limit times and the calculated flag from other; every other field,
        /// including Id, stays as it was.
        /// </summary>
        public void CopyTimeLimits(Division other)
        {
            AdvanceLimitTime = other.AdvanceLimitTime;
            DropLimitTime = other.DropLimitTime;
            TimeLimitsAreCalculated = other.TimeLimitsAreCalculated;
        }

        #region EqualsOverriding

        protected bool Equals(Division other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Division) obj);
        }

        /// <summary>
        /// The hash is the Id itself, which matches Equals ignoring all other fields.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Goes through object.Equals, so two nulls are equal and a null against a division is not.
        /// </summary>
        public static bool operator ==(Division left, Division right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Division left, Division right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
