using System;
using System.Collections.Generic;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Game.Driving
{
    /// <summary>
    /// A drive that ended at the goal or with the rover destroyed; Opponents are the players whose
    /// drives were raced against (none in practise).
    /// </summary>
    public class DriveFinishedEventArgs : EventArgs
    {
        public DriveFinishedEventArgs(bool wasRacing, bool roverDestroyed, Drive drive, double remainingHealth, IList<Player> opponents)
        {
            WasRacing = wasRacing;
            RoverDestroyed = roverDestroyed;
            Drive = drive;
            RemainingHealth = remainingHealth;
            Opponents = opponents;
        }

        public bool WasRacing { get; }

        public bool RoverDestroyed { get; }

        public Drive Drive { get; }

        public double RemainingHealth { get; }

        public IList<Player> Opponents { get; }
    }
}
