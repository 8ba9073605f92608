/*
 * Serializable player state with change notifications: the setters for remaining races, money,
 * stars and the earned-money flag raise their event only when the new value differs, and star
 * changes report both old and new counts. Practise divisions live in a private list that must be
 * set through SetPractiseDivisions before they are read or added to. Identity, equality and
 * hashing rest on Id alone. Component levels are created with their start values on first access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;

namespace TelteZo.CoreObjects.Players
{
    [DataContract]
    public class Player
    {
        public static int DefaultCountOfRacesInShare = 20;

        public event EventHandler MoneyChanged;
        public event EventHandler<StarsChangedEventArgs> StarsChanged;
        public event EventHandler PractiseDivisionsChanged;
        public event EventHandler HasEarnedMoneyFromRaceChanged;
        public event EventHandler RemainingRacesChanged;

        private ComponentLevels _componentLevels;
        private bool _hasEarnedMoneyFromRace;
        private Money _money;
        private List<Division> _practiseDivisions;
        private int _stars;
        private int _remainingRacesInCurrentShare;

        public Player()
        {
            AlreadyPractisedDivisions = new List<Division>();
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public Division Division { get; set; }
        [DataMember]
        public Drive BestDrive { get; set; }
        
        [DataMember]
        public int RemainingRacesInCurrentShare
        {
            get { return _remainingRacesInCurrentShare; }
            set
            {
                if (_remainingRacesInCurrentShare != value)
                {
                    _remainingRacesInCurrentShare = value;
                    RemainingRacesChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public int Ranking { get; set; }
        [DataMember]
        public double RelativeRanking { get; set; }

        public bool HasEarnedMoneyFromRace
        {
            get => _hasEarnedMoneyFromRace;
            set
            {
                if (_hasEarnedMoneyFromRace != value)
                {
                    _hasEarnedMoneyFromRace = value;
                    HasEarnedMoneyFromRaceChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Money Money
        {
            get { return _money; }
            set
            {
                // Money compares by total, so assigning a new instance with the same amount raises
                // no event.
                if (_money != value)
                {
                    _money = value;
                    MoneyChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        public int Stars
        {
            get { return _stars; }
            set
            {
                if (_stars != value)
                {
                    var oldValue = _stars;
                    _stars = value;
                    // The arguments carry the new value first and the old value second; going from
                    // 3 to 5 stars reports a change of 2.
                    StarsChanged?.Invoke(this, new StarsChangedEventArgs(value, oldValue));
                }
            }
        }
        public UpgradingStatus UpgradingStatus { get; set; }
        /// <summary>
        /// Built on first read and kept afterwards; it is not a data member, so it is not part of
        /// the data contract.
        /// </summary>
        public ComponentLevels ComponentLevels => 
            _componentLevels ?? (_componentLevels = ComponentLevels.CreateStartStateLevels());
        /// <summary>
        /// Each read wraps the current list in a new read-only view that reflects later additions;
        /// before SetPractiseDivisions runs, the list is null and the constructor throws.
        /// </summary>
        public ReadOnlyCollection<Division> PractiseDivisions => new ReadOnlyCollection<Division>(_practiseDivisions);
        public List<Division> AlreadyPractisedDivisions { get; set; }

        public void SetPractiseDivisions(IEnumerable<Division> divisions)
        {
            // Copies the input into a new list, so later changes to the source do not show up
            // here, and no event is raised.
            _practiseDivisions = divisions.ToList();
        }

        public void AddPractiseDivision(Division division)
        {
            // Duplicates are found by Division equality, that is by Id, and are skipped without an
            // event.
            if (!_practiseDivisions.Contains(division))
            {
                _practiseDivisions.Add(division);
                PractiseDivisionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void CopyRankings(Player other)
        {
            Ranking = other.Ranking;
            RelativeRanking = other.RelativeRanking;
        }

        public void DeleteListenersFromEvents()
        {
            // Drops every subscriber from all five events at once.
            StarsChanged = null;
            MoneyChanged = null;
            PractiseDivisionsChanged = null;
            HasEarnedMoneyFromRaceChanged = null;
            RemainingRacesChanged = null;
        }

        #region EqualsOverriding

        protected bool Equals(Player other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Player) obj);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static bool operator ==(Player left, Player right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Player left, Player right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
