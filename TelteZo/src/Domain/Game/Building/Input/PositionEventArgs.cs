/*
 * Carries one position in the build area with an event, such as a press moving.
 */
using System;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Input
{
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Vector position)
        {
            Position = position;
        }


        public Vector Position { get; }
    }
}
