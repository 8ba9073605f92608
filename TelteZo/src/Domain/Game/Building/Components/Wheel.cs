/*
 * Models a wheel on a pivot and re-raises the pivot's moves; the protected constructor leaves
 * Pivot null for subclasses that override Position.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components
{
    public class Wheel : BuildComponent
    {
        public const double Radius = 45;


        public Wheel(Pivot pivot)
        {
            Pivot = pivot;
            pivot.PositionChanged += (sender, args) => OnPositionChanged();
        }


        protected Wheel() { }


        public Pivot Pivot { get; }


        public override Vector Position => Pivot.Position;
    }
}
