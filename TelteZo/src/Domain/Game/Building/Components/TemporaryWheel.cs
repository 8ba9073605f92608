using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components
{
    /// <summary>
    /// The wheel that follows the press while a new wheel is being placed; it has no pivot.
    /// </summary>
    public class TemporaryWheel : Wheel
    {
        Vector _position;


        public TemporaryWheel(Vector position)
        {
            _position = position;
        }


        public override Vector Position => _position;


        public override bool IsTemporary => true;


        public void MoveTo(Vector position)
        {
            if (_position == position) return;
            _position = position;
            OnPositionChanged();
        }
    }
}
