/*
 * Generic counterpart of UnityTask: runs a function on the worker thread and wraps its return
 * value in FromResult args, or a logged exception in FromException args. OnFinished passes those
 * args to Finished subscribers, whose Result holds the function's value. With no subscriber, only
 * a fault is rethrown, on the polling thread.
 */
using System;
using TelteZo.App.Shared.Threading.Interfaces;

namespace TelteZo.App.Shared.Threading.Implementations
{
    public class UnityTask<T> : UnityTaskBase, ITask<T>
    {
        private readonly Func<T> _func;
        private Events.TaskFinishedEventArgs<T> _finishedEventArgs;


        public UnityTask(Func<T> func, TimeSpan timeOut) : base(timeOut)
        {
            _func = func;
        }


        public event EventHandler<Events.TaskFinishedEventArgs<T>> Finished;


        protected override void TryRun()
        {
            var result = _func();
            _finishedEventArgs = Events.TaskFinishedEventArgs<T>.FromResult(result);
        }


        protected override void SetException(Exception e)
        {
            UnityEngine.Debug.LogException(e);
            _finishedEventArgs = Events.TaskFinishedEventArgs<T>.FromException(e);
        }


        protected override void OnFinished()
        {
            if (Finished != null)
            {
                Finished(this, _finishedEventArgs);
            }
            else if (_finishedEventArgs.IsFaulted)
            {
                throw _finishedEventArgs.Exception;
            }
        }
    }
}
