/*
 * Carries the startup data the game service loaded for a player, or the exception the call failed
 * with; success means the exception is null.
 */
using System;
using TelteZo.App.Shared.ServiceAccess;
using TelteZo.CoreObjects;

namespace TelteZo.App.Shared.Startup
{
    public class StartupDataLoadedEventArgs : RemoteServiceOperationFinishedArgs
    {
        public StartupDataLoadedEventArgs(StartupData startupData, Exception exception)
            : base(exception)
        {
            StartupData = startupData;
        }

        /// <summary>
        /// Null when the call failed.
        /// </summary>
        public StartupData StartupData { get; }
    }
}
