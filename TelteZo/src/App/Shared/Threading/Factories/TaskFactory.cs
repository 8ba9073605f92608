/*
 * Runs delegates on their own threads and delivers their completion on whichever thread calls
 * Update. Each StartNew wraps the delegate in a task, subscribes to its Finished event, adds it to
 * the shared list and starts it. Update then polls every listed task, and a task that raises
 * Finished removes itself through the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteZo.App.Shared.Threading.Implementations;
using TelteZo.App.Shared.Threading.Interfaces;
using TelteZo.App.Shared.UnityInterfaces;

namespace TelteZo.App.Shared.Threading.Factories
{
    public class TaskFactory : IUpdatable, ITaskFactory
    {
        private readonly List<UnityTaskBase> _tasks;


        public TaskFactory()
        {
            _tasks = new List<UnityTaskBase>();
        }


        public ITask StartNew(Action action)
        {
            // The elapsed-time check can never reach TimeSpan.MaxValue, so these tasks never time
            // out.
            return StartNew(action, TimeSpan.MaxValue);
        }


        public ITask StartNew(Action action, TimeSpan timeOut)
        {
            var task = new UnityTask(action, timeOut);
            task.Finished += OnTaskFinished;
            StartTask(task);
            return task;
        }


        public ITask<T> StartNew<T>(Func<T> func)
        {
            return StartNew(func, TimeSpan.MaxValue);
        }


        public ITask<T> StartNew<T>(Func<T> func, TimeSpan timeOut)
        {
            var task = new UnityTask<T>(func, timeOut);
            task.Finished += OnGenericTaskFinished;
            StartTask(task);
            return task;
        }


        public void Update()
        {
            lock (_tasks)
            {
                // Iterates a copy because a task's Update can raise Finished, whose handler
                // removes it from _tasks, and removing from the list being enumerated would throw.
                // The nested lock in CastAndRemoveTask succeeds because this thread already holds
                // it.
                foreach (var task in _tasks.ToList())
                {
                    task.Update();
                }
            }
        }


        private void OnTaskFinished(object sender, Events.TaskFinishedEventArgs e)
        {
            CastAndRemoveTask(sender);

        }


        private void OnGenericTaskFinished<T>(object sender, Events.TaskFinishedEventArgs<T> e)
        {
            CastAndRemoveTask(sender);
        }


        private void CastAndRemoveTask(object taskAsObject)
        {
            var task = (UnityTaskBase)taskAsObject;
            lock (_tasks)
            {
                _tasks.Remove(task);
            }
        }
        

        private void StartTask(UnityTaskBase task)
        {
            lock (_tasks)
            {
                _tasks.Add(task);
            }
            task.Start();
        }
    }
}
