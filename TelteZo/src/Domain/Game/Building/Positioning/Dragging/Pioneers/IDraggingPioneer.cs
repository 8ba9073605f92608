/*
 * Takes dragged positions through SetPosition and raises ActualComponentShouldMove with a position
 * when the real component should follow; Discard ends its use.
 */
using System;
using TelteZo.Domain.Game.Building.Input;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Positioning.Dragging.Pioneers
{
    public interface IDraggingPioneer
    {
        event EventHandler<PositionEventArgs> ActualComponentShouldMove;
        void SetPosition(Vector position);
        void Discard();
    }
}
