/*
 * Completion arguments for tasks without a result: callers can only get them through FromSuccess,
 * which leaves IsFaulted false and Exception null, or FromException, which marks them faulted.
 */
using System;

namespace TelteZo.App.Shared.Threading.Events
{
    public class TaskFinishedEventArgs : TaskFinishedEventArgsBase
    {
        protected TaskFinishedEventArgs() { }


        public static TaskFinishedEventArgs FromSuccess()
        {
            return new TaskFinishedEventArgs();
        }


        public static TaskFinishedEventArgs FromException(Exception e)
        {
            return new TaskFinishedEventArgs
                       {
                           IsFaulted = true,
                           Exception = e
                       };
        }
    }
}
