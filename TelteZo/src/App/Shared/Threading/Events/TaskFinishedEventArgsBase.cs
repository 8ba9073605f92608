/*
 * Shared completion state for task events; ThrowIfFaulted rethrows the stored exception and does
 * nothing after success.
 */
using System;

namespace TelteZo.App.Shared.Threading.Events
{
    public class TaskFinishedEventArgsBase : EventArgs
    {
        public TaskFinishedEventArgsBase() { }


        public bool IsFaulted
        {
            get; protected set;
        }


        public Exception Exception
        {
            get; protected set;
        }


        public void ThrowIfFaulted()
        {
            if (IsFaulted)
            {
                throw Exception;
            }
        }
    }
}
