/*
 * Carries the player the game service created, or the exception the call failed with; the base
 * reports success.
 */
using System;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.ServiceAccess
{
    public class PlayerCreatedEventArgs : RemoteServiceOperationFinishedArgs
    {
        public PlayerCreatedEventArgs(Player player, Exception exception)
            : base(exception)
        {
            Player = player;
        }

        /// <summary>
        /// Null when the call failed.
        /// </summary>
        public Player Player { get; }
    }
}
