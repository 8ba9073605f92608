/*
 * Completion arguments for tasks that return a value. FromResult stores the value and leaves
 * IsFaulted false; FromException marks the args faulted and leaves Result at the default of T,
 * such as null or 0.
 */
using System;

namespace TelteZo.App.Shared.Threading.Events
{
    public class TaskFinishedEventArgs<T> : TaskFinishedEventArgsBase
    {
        protected TaskFinishedEventArgs() { }


        public static TaskFinishedEventArgs<T> FromResult(T result)
        {
            return new TaskFinishedEventArgs<T>
                       {
                           Result = result,
                       };
        }


        public static TaskFinishedEventArgs<T> FromException(Exception e)
        {
            return new TaskFinishedEventArgs<T>
            {
                IsFaulted = true,
                Exception = e
            };
        }


        public T Result
        {
            get; private set;
        }
    }
}
