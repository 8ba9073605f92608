/*
 * Exposes the building grid's width and height and a settable flag that enables or disables it.
 */
namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid
{
    public interface IBuildingGrid
    {
        int Height { get; }
        bool IsEnabled { get; set; }
        int Width { get; }

    }
}
