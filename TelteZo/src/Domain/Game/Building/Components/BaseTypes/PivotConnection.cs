/*
 * Models a bar between two pivots. It subscribes to both pivots' PositionChanged and raises its
 * own, so moving either pivot moves the bar. Its position is the midpoint of the pivots and its
 * length is their distance.
 */
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components.BaseTypes
{
    /// <summary>
    /// A bar between two pivots; it moves with them.
    /// </summary>
    public abstract class PivotConnection : BuildComponent
    {
        public const double HalfThickness = 8;


        protected PivotConnection(Pivot start, Pivot end)
        {
            Start = start;
            End = end;
            start.PositionChanged += (sender, args) => OnPositionChanged();
            end.PositionChanged += (sender, args) => OnPositionChanged();
        }


        public Pivot Start { get; }


        public Pivot End { get; }


        public override Vector Position => (Start.Position + End.Position) * 0.5;


        public double Length => Start.Position.DistanceTo(End.Position);


        /// <summary>
        /// Direction does not matter: a bar from A to B is connected to both A and B.
        /// </summary>
        public bool IsConnectedTo(Pivot pivot)
        {
            return Start == pivot || End == pivot;
        }


        /// <summary>
        /// True for either order of the two pivots, which lets callers find duplicate bars.
        /// </summary>
        public bool Connects(Pivot first, Pivot second)
        {
            return IsConnectedTo(first) && IsConnectedTo(second);
        }
    }
}
