/*
 * Carries the opponents a game service call loaded for a player, or the exception the call failed
 * with; the base reports success as a null exception.
 */
using System;
using System.Collections.Generic;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.ServiceAccess
{
    public class OpponentsLoadingFinishedEventArgs : RemoteServiceOperationFinishedArgs
    {
        public OpponentsLoadingFinishedEventArgs(IList<Player> opponents, Exception exception)
            : base(exception)
        {
            Opponents = opponents;
        }

        /// <summary>
        /// Null when the call failed.
        /// </summary>
        public IList<Player> Opponents { get; }
    }
}
