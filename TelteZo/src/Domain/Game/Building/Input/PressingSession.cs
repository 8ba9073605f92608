/*
 * Tracks one press from its first position to its release, raising PositionChanged for each new
 * position and Released once.
 */
using System;
using TelteZo.Domain.Game.Maths;

namespace TelteZo.Domain.Game.Building.Input
{
    /// <summary>
    /// One press, fed by the session manager: MoveTo each frame while held, Release when lifted.
    /// </summary>
    public class PressingSession : IPressingSession
    {
        public PressingSession(Vector initialPosition)
        {
            InitialPosition = initialPosition;
            CurrentPosition = initialPosition;
        }


        public event EventHandler<PositionEventArgs> PositionChanged = delegate { };


        public event EventHandler Released = delegate { };


        public Vector CurrentPosition { get; private set; }


        public Vector InitialPosition { get; }


        /// <summary>
        /// This is the net offset from the start: pressed at (10,10) and now at (13,14), it gives
        /// (3,4).
        /// </summary>
        public Vector TotalMovement => CurrentPosition - InitialPosition;


        public bool IsReleased { get; private set; }


        public void MoveTo(Vector position)
        {
            // Moves after release and repeated positions are ignored, so listeners see each change
            // once and nothing after Released.
            if (IsReleased || position == CurrentPosition) return;
            CurrentPosition = position;
            PositionChanged(this, new PositionEventArgs(position));
        }


        public void Release()
        {
            // A second Release does nothing, so Released fires at most once, even if
            // ReleaseManually is also called.
            if (IsReleased) return;
            IsReleased = true;
            Released(this, EventArgs.Empty);
        }


        public void ReleaseManually()
        {
            Release();
        }
    }
}
