/*
 * Given Marvin's position, returns a list of pivot positions relative to that position.
 */
using TelteZo.Domain.Game.Maths;
using System.Collections.Generic;

namespace TelteZo.Domain.Game.Building.Positioning
{
    public interface IMarvinPivotPositionProvider
    {
        List<Vector> GetMarvinRelativePivotPositions(Vector positionOfMarvin);
    }
}
