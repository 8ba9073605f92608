/*
 * Event data for a change in star count; Changement is the new count minus the old, so going from
 * 5 to 8 gives 3.
 */
using System;

namespace TelteZo.CoreObjects.Players
{
    public class StarsChangedEventArgs : EventArgs
    {
        public StarsChangedEventArgs(int newCount, int oldCount)
        {
            NewCount = newCount;
            OldCount = oldCount;
        }

        public int NewCount { get; }
        public int OldCount { get; }

        public int Changement => NewCount - OldCount;
    }
}
