using System;

namespace TelteZo.App.Shared.ServiceAccess
{
    /// <summary>
    /// Reports whether a call to the game service succeeded, or the exception it failed with.
    /// </summary>
    public class RemoteServiceOperationFinishedArgs : EventArgs
    {
        public RemoteServiceOperationFinishedArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public bool Succeeded => Exception == null;
    }
}
