using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components
{
    /// <summary>
    /// A joint that bars connect and a wheel turns on. Marvin's pivots are fixed: they neither
    /// move nor go away.
    /// </summary>
    public class Pivot : BuildComponent
    {
        public const double Radius = 15;

        Vector _position;


        public Pivot(Vector position, bool isFixed = false)
        {
            _position = position;
            IsFixed = isFixed;
        }


        public bool IsFixed { get; }


        public override Vector Position => _position;


        public override bool IsRemovable => !IsFixed;


        public void MoveTo(Vector position)
        {
            if (_position == position) return;
            _position = position;
            OnPositionChanged();
        }
    }
}
