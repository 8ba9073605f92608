/*
 * Runs TryRun on a dedicated thread and lets a polling caller detect completion or timeout. Start
 * records the start time and launches Run; Run routes any exception to SetException and sets
 * IsDone in its finally block. Update, called repeatedly from another thread, calls OnFinished
 * once IsDone is set, or records a TimeoutException first once the elapsed time reaches the
 * timeout.
 */
using System;
using System.Threading;
using TelteZo.App.Shared.UnityInterfaces;

namespace TelteZo.App.Shared.Threading.Implementations
{
    public abstract class UnityTaskBase : IUpdatable
    {
        private readonly TimeSpan _timeOut;
        private readonly object _lockObject = new object();
        private bool _isDone;
        private DateTime _startTime;
        private Thread _thread;


        protected UnityTaskBase(TimeSpan timeOut)
        {
            _timeOut = timeOut;
        }


        public void Start()
        {
            _thread = new Thread(Run);
            _startTime = DateTime.UtcNow;
            _thread.Start();
        }


        public void Update()
        {
            // Every call made while done calls OnFinished again; TaskFactory stops the polling by
            // removing the task in its Finished handler.
            if (IsDone)
            {
                OnFinished();
            }
            else if (HasTimedOut())
            {
                SetException(new TimeoutException());
                OnFinished();
            }
        }


        private bool HasTimedOut()
        {
            var timeSpan = DateTime.UtcNow - _startTime;
            return timeSpan >= _timeOut;
        }


        /// <summary>
        /// Locked because the worker thread writes this value and the polling thread reads it.
        /// </summary>
        protected bool IsDone
        {
            get
            {
                lock (_lockObject) { return _isDone; }
            }
            set
            {
                lock (_lockObject) { _isDone = value; }
            }
        }


        protected abstract void TryRun();


        protected abstract void SetException(Exception e);


        protected abstract void OnFinished();


        private void Run()
        {
            try
            {
                TryRun();
            }
            catch (Exception e)
            {
                SetException(e);
            }
            finally
            {
                IsDone = true;
            }
        }
    }
}
