/*
 * Holds the driver at a position fixed when it is built. It cannot be removed, and hit tests use
 * its radius.
 */
using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components
{
    /// <summary>
    /// The driver the rover is built around.
    /// </summary>
    public class Marvin : BuildComponent
    {
        public const double Radius = 60;

        readonly Vector _position;


        public Marvin(Vector position)
        {
            _position = position;
        }


        public override Vector Position => _position;


        public override bool IsRemovable => false;
    }
}
