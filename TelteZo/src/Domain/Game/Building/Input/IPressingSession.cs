/*
 * Describes one press-and-move input session, which raises events as the position changes and when
 * the press is released, and exposes the initial and current positions and the total movement.
 */
using System;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Input
{
    public interface IPressingSession
    {
        event EventHandler<PositionEventArgs> PositionChanged;
        event EventHandler Released;
        Vector CurrentPosition { get; }
        Vector InitialPosition { get; }
        Vector TotalMovement { get; }
        void ReleaseManually();
    }
}
