/*
 * Runs an action on a worker thread and reports the outcome through Finished when polled. The
 * worker stores success args once the action returns, or failure args through SetException, which
 * also logs the exception. OnFinished, called from the base Update, hands those args on.
 */
using System;
using TelteZo.App.Shared.Threading.Interfaces;

namespace TelteZo.App.Shared.Threading.Implementations
{
    public class UnityTask : UnityTaskBase, ITask
    {
        private readonly Action _action;
        private Events.TaskFinishedEventArgs _finishedEventArgs;


        public UnityTask(Action action, TimeSpan timeOut) : base(timeOut)
        {
            
            _action = action;
        }


        public event EventHandler<Events.TaskFinishedEventArgs> Finished;


        protected override void TryRun()
        {
            _action();
            _finishedEventArgs = Events.TaskFinishedEventArgs.FromSuccess();
        }


        protected override void OnFinished()
        {
            // With no subscriber, a failure is rethrown on the polling thread rather than dropped;
            // a success with no subscriber has no effect.
            if (Finished != null)
            {
                Finished(this, _finishedEventArgs);
            }
            else if (_finishedEventArgs.IsFaulted)
            {
                throw _finishedEventArgs.Exception;
            }
        }


        protected override void SetException(Exception e)
        {
            UnityEngine.Debug.LogException(e);
            _finishedEventArgs = Events.TaskFinishedEventArgs.FromException(e);
        }
    }
}
