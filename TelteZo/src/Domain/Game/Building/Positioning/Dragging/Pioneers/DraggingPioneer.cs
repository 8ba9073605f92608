using System;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Building.Positioning.Dragging.Snapping;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Pioneers
{
    /// <summary>
    /// Follows the press freely and asks the component to move only when the snapped position
    /// changes, so a snapped component jumps from grid point to grid point.
    /// </summary>
    public class DraggingPioneer : IDraggingPioneer
    {
        readonly ISnapper _snapper;
        Vector? _lastPosition;
        bool _isDiscarded;


        public DraggingPioneer(ISnapper snapper)
        {
            _snapper = snapper;
        }


        public event EventHandler<PositionEventArgs> ActualComponentShouldMove = delegate { };


        public void SetPosition(Vector position)
        {
            var snapped = _snapper.ConvertToSnappedPositionIfRequired(position);
            if (_isDiscarded || snapped == _lastPosition) return;
            _lastPosition = snapped;
            ActualComponentShouldMove(this, new PositionEventArgs(snapped));
        }


        public void Discard()
        {
            _isDiscarded = true;
        }
    }
}
