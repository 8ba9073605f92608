using TelteZo.Domain.Game.Building.Components.BaseTypes;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Components
{
    /// <summary>
    /// The bar drawn from a pivot while the press lasts; its end is a loose pivot that follows the
    /// press and belongs to no build.
    /// </summary>
    public class TemporaryPivotConnection : PivotConnection
    {
        public TemporaryPivotConnection(Pivot start, Vector endPosition) : base(start, new Pivot(endPosition)) { }


        public override bool IsTemporary => true;


        public void MoveEndTo(Vector position)
        {
            End.MoveTo(position);
        }
    }
}
