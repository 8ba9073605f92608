/*
 * Maps a suggested drag position to a snapped position when snapping is required.
 */
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping
{
    public interface ISnapper
    {
        Vector ConvertToSnappedPositionIfRequired(Vector suggestedPosition);
    }
}
