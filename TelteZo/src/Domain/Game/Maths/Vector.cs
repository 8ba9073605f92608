/*
 * An immutable 2D value with component-wise addition, subtraction and scaling, Euclidean length
 * and distance, and value equality.
 */
using System;

namespace TelteZo.Domain.Game.Maths
{
    /// <summary>
    /// A point or a movement in the build area's own units (its local coordinates).
    /// </summary>
    public struct Vector
    {
        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }


        public static Vector Zero => new Vector(0, 0);


        public double X { get; }


        public double Y { get; }


        public double Length => Math.Sqrt(X * X + Y * Y);


        /// <summary>
        /// The length of the difference: from (3; 4) to (0; 0) gives 5.
        /// </summary>
        public double DistanceTo(Vector other)
        {
            return (this - other).Length;
        }


        public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y);


        public static Vector operator -(Vector a, Vector b) => new Vector(a.X - b.X, a.Y - b.Y);


        public static Vector operator *(Vector a, double factor) => new Vector(a.X * factor, a.Y * factor);


        /// <summary>
        /// Compares the doubles exactly with no tolerance, so positions that differ only by
        /// rounding count as different.
        /// </summary>
        public static bool operator ==(Vector a, Vector b) => a.X == b.X && a.Y == b.Y;


        public static bool operator !=(Vector a, Vector b) => !(a == b);


        public override bool Equals(object obj) => obj is Vector && this == (Vector)obj;


        /// <summary>
        /// Built from X and Y alone, so vectors that compare equal also hash alike.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);


        public override string ToString() => $"({X}; {Y})";
    }
}
