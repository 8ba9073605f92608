using System.Collections.Generic;
using System.Linq;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning
{
    /// <summary>
    /// Marvin's fixed pivots, below him on either side, on the grid when he stands on it.
    /// </summary>
    public class MarvinPivotPositionProvider : IMarvinPivotPositionProvider
    {
        static readonly Vector[] Offsets = { new Vector(-40, -40), new Vector(40, -40) };


        public List<Vector> GetMarvinRelativePivotPositions(Vector positionOfMarvin)
        {
            return Offsets.Select(offset => positionOfMarvin + offset).ToList();
        }
    }
}
