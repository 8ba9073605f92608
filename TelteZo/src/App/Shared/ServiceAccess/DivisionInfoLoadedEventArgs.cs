/*
 * Carries the division info a game service call returned, along with the exception it failed with,
 * if any; the base turns that exception into Succeeded.
 */
using System;
using TelteZo.CoreObjects.Divisioning;

namespace TelteZo.App.Shared.ServiceAccess
{
    public class DivisionInfoLoadedEventArgs : RemoteServiceOperationFinishedArgs
    {
        public DivisionInfoLoadedEventArgs(DivisionInfo divisionInfo, Exception exception)
            : base(exception)
        {
            DivisionInfo = divisionInfo;
        }

        /// <summary>
        /// Null when the call failed.
        /// </summary>
        public DivisionInfo DivisionInfo { get; }
    }
}
