using System;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping.Grid;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping
{
    /// <summary>
    /// Moves a position to the nearest grid point while the grid is enabled.
    /// </summary>
    public class Snapper : ISnapper
    {
        readonly IBuildingGrid _grid;


        public Snapper(IBuildingGrid grid)
        {
            _grid = grid;
        }


        public Vector ConvertToSnappedPositionIfRequired(Vector suggestedPosition)
        {
            if (!_grid.IsEnabled) return suggestedPosition;

            return new Vector(Math.Round(suggestedPosition.X / _grid.Width) * _grid.Width,
                Math.Round(suggestedPosition.Y / _grid.Height) * _grid.Height);
        }
    }
}
