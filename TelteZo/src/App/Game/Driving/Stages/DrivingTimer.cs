using System;
using TelteZo.App.Shared.UnityInterfaces;
using UnityEngine;

namespace TelteZo.App.Game.Driving.Stages
{
    /// <summary>
    /// The clock of a drive, in game time; Ticked is raised on each frame it runs.
    /// </summary>
    public class DrivingTimer : IUpdatable
    {
        public event EventHandler Ticked = delegate { };

        public TimeSpan Elapsed { get; private set; }

        public bool IsRunning { get; private set; }

        public void Start()
        {
            Elapsed = TimeSpan.Zero;
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void Update()
        {
            if (!IsRunning) return;

            Elapsed += TimeSpan.FromSeconds(Time.deltaTime);
            Ticked(this, EventArgs.Empty);
        }
    }
}
