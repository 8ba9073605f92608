/*
 * Immutable integer money amount with value equality, arithmetic and comparison operators, and a
 * short display form. Arithmetic treats a null operand as zero, while the ordering operators
 * return false whenever either side is null. The == and != operators compare totals through
 * Equals.
 */
namespace TelteZo.CoreObjects.Players
{
    public class Money
    {
        private const int Million = 1000 * 1000;
        private const int Thousand = 1000;

        /// <summary>
        /// Each access builds a new instance, which still equals any other zero amount by value.
        /// </summary>
        public static Money Zero
        {
            get { return new Money(0); }
        }

        public Money(int totalMoney)
        {
            TotalMoney = totalMoney;
        }

        public int TotalMoney { get; }

        #region Overrieds

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if(obj.GetType() != GetType()) return false;
            return Equals((Money) obj);
        }

        public override int GetHashCode()
        {
            return TotalMoney;
        }

        public static bool operator ==(Money left, Money right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Money left, Money right)
        {
            return !Equals(left, right);
        }

        public static Money operator -(Money first, Money second)
        {
            // Subtraction is addition of the negated second operand, so a null on either side
            // counts as zero.
            return first + -second;
        }

        public static Money operator +(Money first, Money second)
        {
            var firstTotal = first != null ? first.TotalMoney : 0;
            var secondTotal = second != null ? second.TotalMoney : 0;

            return new Money(firstTotal + secondTotal);
        }

        public static Money operator -(Money money)
        {
            return new Money(money != null ? -money.TotalMoney : 0);
        }

        #endregion

        #region Comparators

        public static bool operator >=(Money left, Money right)
        {
            // Two null operands are equal, so null >= null and null <= null are true even though >
            // and < are false.
            return left > right || left == right;
        }

        public static bool operator <=(Money left, Money right)
        {
            return left < right || left == right;
        }

        public static bool operator >(Money left, Money right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            return left.TotalMoney > right.TotalMoney;
        }

        public static bool operator <(Money left, Money right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            return left.TotalMoney < right.TotalMoney;
        }
        
        #endregion

        #region ToStringOverriding

        public override string ToString()
        {
            // The thresholds are strict, so exactly 1000000 prints as $1000K and exactly 1000
            // prints as $1000. For example, 1500000 prints as $1.5M and 2500 prints as $2.5K, with
            // at most two decimals.
            if (TotalMoney > Million)
            {
                var milionsOfMoney = TotalMoney / (double) Million;
                return string.Format("${0:0.##}M", milionsOfMoney);
            }

            if (TotalMoney > Thousand)
            {
                var thousandsOfMoney = TotalMoney / (double) Thousand;
                return string.Format("${0:0.##}K", thousandsOfMoney);
            }

            return string.Format("${0}", TotalMoney);
        }

        #endregion

        /// <summary>
        /// Equals(object) calls this only after its null and type checks, so other is never null
        /// here.
        /// </summary>
        protected bool Equals(Money other)
        {
            return TotalMoney == other.TotalMoney;
        }
    }
}
