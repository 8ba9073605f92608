/*
 * Treats values within 1e-10 of zero as zero: 1e-11 counts as zero, but exactly 1e-10 does not.
 */
using System;

namespace TelteZo.Domain.Common
{
    public static class DoubleExtensions
    {
        const double Epsilon = 1e-10;


        public static bool IsZero(this double d)
        {
            return Math.Abs(d) < Epsilon;
        }
    }
}
